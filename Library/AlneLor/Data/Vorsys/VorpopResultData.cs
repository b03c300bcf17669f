/*
 * Empty abstract base with no members for Vorpop result data.
 */
namespace AlneLor.Data.Vorsys
{
    public abstract class VorpopResultData
    {
    }
}
