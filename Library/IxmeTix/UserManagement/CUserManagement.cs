/*
 * Empty placeholder class with only a do-nothing constructor and no state.
 */
namespace IxmeTix.UserManagement
{
    class CUserManagement
    {
        public CUserManagement()
        { }
    }
}
