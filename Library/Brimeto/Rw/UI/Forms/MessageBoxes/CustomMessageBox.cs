/*
 * Shows a message through CustomMessageDlg, handing it the stored scale factors and any extra
 * args.
 */
using System;
using System.Windows.Forms;
using Brimeto.Rw.UI.Forms.Dialogs;

namespace Brimeto.Rw.UI.Forms.MessageBoxes
{
    class CustomMessageBox : AbstractMessageBox  
    {
        public override DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, params string[] args)
        {
            CustomMessageDlg msg = new CustomMessageDlg(text, caption, buttons, icon, defaultButton, _ScaleFactorWidth, _ScaleFactorHeight, args);
            // Runs modally and returns the button the user chose.
            return msg.ShowDialog();
        }
    }
}
