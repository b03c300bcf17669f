/*
 * Concrete VorpopResultData subclass that adds only a parameterless constructor calling the base
 * constructor.
 */
using AlneLor.Data.Vorsys;

class VorpopResultItem : VorpopResultData
{
    public VorpopResultItem()
        : base()
    {

    }
}
