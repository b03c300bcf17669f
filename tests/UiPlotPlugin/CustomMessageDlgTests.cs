/*
 * Checks that pressing Escape in the custom message box answers with its last button. A Windows
 * Forms timer ticks inside the modal loop that RwMessageBox.Show runs, finds the open dialog and
 * sends Escape to its first button.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brimeto.Rw.UI.Forms;
using Brimeto.Rw.UI.Forms.Dialogs;
using Xunit;

namespace Tests.UiPlotPlugin
{
    [Collection("UiPlotPlugin.WinForms")]
    public class CustomMessageDlgTests
    {
        // Escape is pressed while the default button has the focus, as it has after loading.
        [Fact]
        public void EscapeAnswersWithTheLastButton()
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<CustomMessageDlg>().FirstOrDefault();
                if (dlg == null)
                    return;
                timer.Stop();
                var button = (Button)dlg.Controls.Find("button1", true)[0];
                // Builds a key-down message for Escape aimed at the button, as the keyboard would
                // deliver it.
                var keyDown = Message.Create(button.Handle, 0x100, (IntPtr)(int)Keys.Escape, IntPtr.Zero);
                // If preprocessing does not consume the key, the key goes to the control's
                // nonpublic key handling, the next stage a real keystroke would reach.
                if (!button.PreProcessMessage(ref keyDown))
                    typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { keyDown });
                // A dialog that ignored Escape is closed with Abort, so Show returns and the
                // assertion fails instead of the test hanging.
                if (dlg.Visible && dlg.DialogResult == DialogResult.None)
                    dlg.DialogResult = DialogResult.Abort;
            };
            timer.Start();

            var result = RwMessageBox.Show("Save the changes?", "Job", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            timer.Dispose();
            Assert.Equal(DialogResult.Cancel, result);
        }
    }
}
