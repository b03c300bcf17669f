using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MDBImport.Forms.Dialogs
{
    /// <summary>
    /// Lets the user pick a position and a height reference system; OK or Cancel set DialogResult and close.
    /// </summary>
    internal class MdbReaderDlg : Form
    {
        private readonly ComboBox _CoordBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 12), Width = 170 };
        private readonly ComboBox _HeightBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(140, 47), Width = 170 };

        public MdbReaderDlg(List<string> coordSystems, List<string> heightSystems)
        {
            Text = "Bezugssysteme";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(322, 120);

            _CoordBox.Items.AddRange(coordSystems.ToArray());
            _CoordBox.SelectedIndex = 0;
            _HeightBox.Items.AddRange(heightSystems.ToArray());
            _HeightBox.SelectedIndex = 0;

            Button ok = new Button { Text = "OK", Location = new Point(154, 85), DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Abbrechen", Location = new Point(235, 85), DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => Close();
            cancel.Click += (s, e) => Close();
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(new Label { Text = "Lagebezugssystem:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(_CoordBox);
            Controls.Add(new Label { Text = "Höhenbezugssystem:", Location = new Point(12, 50), AutoSize = true });
            Controls.Add(_HeightBox);
            Controls.Add(ok);
            Controls.Add(cancel);
        }

        public string SelectedCoordSystem => (string)_CoordBox.SelectedItem;

        public string SelectedHeightSystem => (string)_HeightBox.SelectedItem;
    }
}
