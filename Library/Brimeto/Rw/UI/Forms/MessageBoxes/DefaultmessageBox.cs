/*
 * Shows a message with the standard Windows Forms MessageBox.
 */
using System;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.MessageBoxes
{
    class DefaultmessageBox : AbstractMessageBox
    {
        public override DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, params string[] args)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
