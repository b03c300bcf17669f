/*
 * Lists three user profile levels with explicit values 0 to 2.
 */
namespace IxmeTix.UserManagement
{
    public enum UserProfile { Administrator = 0, ExtentedUser = 1, User = 2 };
}
