/*
 * Empty placeholder class with only a do-nothing constructor and no state.
 */
namespace IxmeTix.Device
{
    class CMeasure
    {
        public CMeasure()
        {
            
        }
    }
}
