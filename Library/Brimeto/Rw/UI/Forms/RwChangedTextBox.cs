/*
 * Tracks whether the text box text differs from a snapshot. Every assignment to Text in code also
 * takes a snapshot, so only edits made afterwards count as changes, and a disabled box never
 * reports one.
 */
using System;
using System.Windows.Forms;
using Brimeto.Rw.Interfaces.UI;

namespace Brimeto.Rw.UI.Forms
{
    public class RwChangedTextBox : TextBox, IChangeChecker
    {
        private string _OrigText = "";

        public RwChangedTextBox()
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
                DoSnapshot();
            }
        }

        public virtual bool HasChanged()
        {
            return Enabled && !Text.Equals(_OrigText);
        }

        public void DoSnapshot()
        {
            _OrigText = Text;
        }
    }
}
