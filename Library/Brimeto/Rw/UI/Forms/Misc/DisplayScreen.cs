/*
 * Keeps dialogs on the primary screen's working area, moving and shrinking them as needed, and
 * gives that screen's size in inches.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.Misc
{
    public partial class DisplayScreen
    {
        public static Screen GetScreen()
        {
            return Screen.PrimaryScreen;
        }

        public static void RelocateToScreen(Form dialog)
        {
            if (dialog != null)
            {
                int rightOfDialog = dialog.Location.X + dialog.Width;
                int bottomOfDialog = dialog.Location.Y + dialog.Height;
                Rectangle screenRect = GetScreen().WorkingArea;

                // Each axis is handled on its own. An edge outside the working area on that axis
                // resets the coordinate to 0. For example, with a working area of 0–1920 wide, a
                // dialog at X=1800 with width 300 ends at 2100, so newX becomes 0 while Y is kept.
                if (rightOfDialog > screenRect.Right || dialog.Location.X < screenRect.Left || bottomOfDialog > screenRect.Bottom || dialog.Location.Y < screenRect.Top)
                {
                    int newX = dialog.Location.X;
                    int newY = dialog.Location.Y;

                    if (rightOfDialog > screenRect.Right || dialog.Location.X < screenRect.Left)
                        newX = 0;

                    if (bottomOfDialog > screenRect.Bottom || dialog.Location.Y < screenRect.Top)
                        newY = 0;

                    dialog.Location = new Point(newX, newY);
                }

                // After moving, any dimension larger than the working area is clamped to it. A
                // 2500×800 dialog on a 1920×1040 area becomes 1920×800.
                if (dialog.Size.Width > screenRect.Width || dialog.Size.Height > screenRect.Height)
                    dialog.Size = new Size((dialog.Size.Width > screenRect.Width ? screenRect.Width : dialog.Size.Width), (dialog.Size.Height > screenRect.Height ? screenRect.Height : dialog.Size.Height));
            }
        }
        /// <summary>
        /// Returns the first measured size, or -1 when no sizes are available.
        /// </summary>
        public static double GetScreenInchSize()
        {
            List<double> result = GetScreensInchSizes();
            if (result.Count > 0)
            {
                return result[0];
            }
            else
            {
                return -1;
            }
        }
    }
}
