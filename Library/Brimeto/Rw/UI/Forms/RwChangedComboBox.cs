/*
 * Tracks whether the combo box text differs from a stored snapshot. Setting SelectedIndex in code
 * takes a new snapshot, so that selection does not count as a change; setting Text does not.
 * HasChanged compares text only and does not look at Enabled.
 */
using System;
using System.Windows.Forms;
using Brimeto.Rw.Interfaces.UI;

namespace Brimeto.Rw.UI.Forms
{
    public class RwChangedComboBox : ComboBox, IChangeChecker
    {
        private string _OrigText = "";

        public RwChangedComboBox()
            : base()
        {
        }

        public string OriginalText
        {
            get { return _OrigText; }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// The snapshot is taken after the base setter, so it holds the text of the newly selected
        /// item.
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                return base.SelectedIndex;
            }
            set
            {
                base.SelectedIndex = value;
                DoSnapshot();
            }
        }

        public virtual bool HasChanged()
        {
            return !Text.Equals(_OrigText);
        }

        public void DoSnapshot()
        {
            _OrigText = Text;
        }
    }
}
