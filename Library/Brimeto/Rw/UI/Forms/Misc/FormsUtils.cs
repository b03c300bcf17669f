/*
 * Removes a page from a tab control if present and reports whether it was removed.
 */
using System;
using Brimeto.Rw.UI.Forms.MessageBoxes;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.Misc
{
    public class FormsUtils
    {
        public static bool RemoveTabPage(TabControl tabControl, TabPage tabPage)
        {
            int indexOf = tabControl.TabPages.IndexOf(tabPage);
            // IndexOf gives -1 for a page that is not in the control, so nothing is removed and
            // false is returned.
            if (indexOf >= 0)
            {
                tabControl.TabPages.RemoveAt(indexOf);
                return true;
            }
            return false;
        }
    }
}
