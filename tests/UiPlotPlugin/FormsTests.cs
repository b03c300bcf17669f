/*
 * Exercises several Brimeto Windows Forms controls. The message box is answered from a timer tick
 * inside its modal loop, and change tracking by a panel and by a SnapshotMaker is read after
 * edits. The switch, on/off and file-list controls are driven through their public properties and
 * events. Tests that need a shown form create it in a using block, so the form is disposed before
 * the test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Rw.UI.Forms;
using Brimeto.Rw.UI.Forms.Dialogs;
using Xunit;

namespace Tests.UiPlotPlugin
{
    [Collection("UiPlotPlugin.WinForms")]
    public class FormsTests
    {
        [Fact]
        public void MessageBoxReturnsTheAnswerOfThePressedButton()
        {
            var timer = new Timer { Interval = 100 };
            string[] texts = null;
            timer.Tick += (s, e) =>
            {
                var dlg = Application.OpenForms.OfType<CustomMessageDlg>().FirstOrDefault();
                if (dlg == null)
                    return;
                timer.Stop();
                // The three buttons are read in order, and their captions are saved here while the
                // dialog is still open.
                var buttons = new[] { "button1", "button2", "button3" }.Select(n => (Button)dlg.Controls.Find(n, true)[0]).ToArray();
                texts = buttons.Select(b => b.Text).ToArray();
                // Clicking the middle button, No of Yes/No/Cancel, should end the modal loop with
                // DialogResult.No.
                buttons[1].PerformClick();
            };
            timer.Start();

            var result = RwMessageBox.Show("Save the changes?", "Job", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            timer.Dispose();
            Assert.Equal(DialogResult.No, result);
            Assert.Equal(new[] { "Yes", "No", "Cancel" }, texts);
        }

        [Fact]
        public void ChangedPanelAndSnapshotMakerSeeAnEditedText()
        {
            var panel = new RwChangedPanel();
            var inner = new Panel();
            var box = new RwChangedTextBox { Text = "12.5" };
            var check = new CheckBox();
            // The text box sits inside a child panel, so the check covers nested controls, while
            // the check box is a direct child of the tracked panel.
            inner.Controls.Add(box);
            panel.Controls.Add(inner);
            panel.Controls.Add(check);
            var snapshot = new SnapshotMaker(panel);

            panel.DoSnapshot();
            Assert.False(panel.HasChanged());
            box.SelectAll();
            // The edit replaces the selected text rather than setting Text, as typing would.
            box.SelectedText = "13";
            Assert.Equal("13", box.Text);
            Assert.True(panel.HasChanged());
            Assert.True(snapshot.HasChanged());

            // Both trackers are reset here, so the later change to the check box alone must make
            // the SnapshotMaker report a change.
            panel.DoSnapshot();
            snapshot.MakeSnapshot();
            Assert.False(panel.HasChanged());
            check.Checked = true;
            Assert.True(snapshot.HasChanged());
        }

        [Fact]
        public void SwitchButtonWrapsPastMaxCount()
        {
            var button = new RwSwitchButton { MaxCount = 12 };
            // A MaxCount above 9 is read back as 9.
            Assert.Equal(9, button.MaxCount);
            button.MaxCount = 3;
            var counts = new List<short>();
            for (int i = 0; i < 4; i++)
            {
                // Starting from 1, the counts step to 2 and 3, and the step past MaxCount 3 wraps
                // to 1, giving 2, 3, 1, 2.
                button.CurrentCount = (short)(button.CurrentCount + 1);
                counts.Add(button.CurrentCount);
            }
            Assert.Equal(new short[] { 2, 3, 1, 2 }, counts);
        }

        [Fact]
        public void OnOffButtonTogglesOnClick()
        {
            using (var form = new Form())
            {
                var button = new RwOnOffButton { ButtonStyle = OnOffStyle.OnOff };
                form.Controls.Add(button);
                var states = new List<bool>();
                button.ButtonStateChanged += (s, e) => states.Add(e.IsOn);
                form.Show();
                // Showing the form and pumping messages creates the button's handle before its
                // state is changed.
                Application.DoEvents();

                button.On = false;
                // Only the first assignment raises ButtonStateChanged. Repeating the same value,
                // and repainting, add no event.
                button.On = false;
                button.Refresh();
                Assert.Equal(new[] { false }, states);
            }
        }

        [Fact]
        public void FileListviewRaisesFileClickWithTheNewestFileFirst()
        {
            string dir = Path.Combine(Path.GetTempPath(), "files_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string older = Path.Combine(dir, "a.txt"), newer = Path.Combine(dir, "b.txt");
            File.WriteAllText(older, "a");
            File.WriteAllText(newer, "b");
            // Backdating a.txt makes b.txt the newest file, so LastWriteAccessFirst must place it
            // first.
            File.SetLastWriteTime(older, DateTime.Now.AddDays(-1));
            using (var form = new Form())
            {
                var list = new FileListview { OrderFilelist = OrderFileInfo.LastWriteAccessFirst, FilterByExt = ".TXT", Dock = DockStyle.Fill };
                form.Controls.Add(list);
                // The filter is given as .TXT while the files end in .txt, and missing.txt does
                // not exist. The two existing files should be the only entries.
                list.AddFilenames(new List<string> { older, newer, Path.Combine(dir, "missing.txt") });
                string clicked = null;
                list.FileClick += (s, e) => clicked = e.Filename;
                form.Show();
                Application.DoEvents();

                Assert.Equal(2, list.Controls.Count);
                ((Button)list.GetControlFromPosition(0, 0)).PerformClick();
                // Clicking the button in column 0, row 0 should raise FileClick with b.txt and
                // make it the selection.
                Assert.Equal(newer, clicked);
                Assert.Equal(newer, list.SelectedFilename);
            }
            Directory.Delete(dir, true);
        }
    }
}
