using System.Drawing;

namespace Brimeto.Rw.Properties
{
    /// <summary>
    /// The dialog icons and the toggle images of the controls. No image files come with the
    /// sources, so each is a blank placeholder of its size; like resources, every read gives a
    /// new bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap sign_error { get { return new Bitmap(48, 48); } }
        internal static Bitmap sign_Question { get { return new Bitmap(48, 48); } }
        internal static Bitmap sign_warning { get { return new Bitmap(48, 48); } }
        internal static Bitmap sign_info { get { return new Bitmap(48, 48); } }
        internal static Bitmap BlueToggleRight { get { return new Bitmap(76, 38); } }
        internal static Bitmap BlueToggleLeft { get { return new Bitmap(76, 38); } }
        internal static Bitmap BlueToggleRightGreen { get { return new Bitmap(76, 38); } }
        internal static Bitmap GreyToggleLeftGrey { get { return new Bitmap(76, 38); } }
    }
}
