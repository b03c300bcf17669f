using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.Misc
{
    public partial class DisplayScreen
    {
        /// <summary>
        /// Diagonal of each screen in inches, from its pixel size and the display's resolution;
        /// the primary screen comes first.
        /// </summary>
        public static List<double> GetScreensInchSizes()
        {
            List<double> result = new List<double>();
            float dpiX, dpiY;
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }

            List<Screen> screens = new List<Screen>(Screen.AllScreens);
            screens.Sort((a, b) => b.Primary.CompareTo(a.Primary));
            foreach (Screen screen in screens)
            {
                double width = screen.Bounds.Width / dpiX;
                double height = screen.Bounds.Height / dpiY;
                result.Add(Math.Sqrt(width * width + height * height));
            }
            return result;
        }
    }
}
