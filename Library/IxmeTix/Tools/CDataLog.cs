/*
 * Empty placeholder class with only a do-nothing constructor and no state.
 */
namespace IxmeTix.Tools
{
    public class CDataLog
    {
        public CDataLog()
        {
            
        }

    }
}
