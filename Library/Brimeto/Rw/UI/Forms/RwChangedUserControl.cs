/*
 * Aggregates change tracking and validation over every control nested in the user control, at any
 * depth, by walking the Controls collections recursively and depth-first. HasChanged returns true
 * at the first control that reports a change. IsValueValid returns false at the first that fails,
 * so with focus requested only that control is focused. DoSnapshot resets every tracking control
 * it finds. Each walk also descends into a control that implements the interface itself, so nested
 * tracking containers are reached by their own call and by this walk.
 */
using Brimeto.Rw.Interfaces.UI;

namespace Brimeto.Rw.UI.Forms
{
    public class RwChangedUserControl : System.Windows.Forms.UserControl, IChangeChecker, IValidDataChecker
    {
        public bool HasChanged()
        {
            return CheckChanges(this);
        }

        bool CheckChanges(System.Windows.Forms.Control control)
        {
            // With no children this reports no change, and the validation walk below reports
            // valid.
            foreach (System.Windows.Forms.Control ctrl in control.Controls)
            {
                if (ctrl is IChangeChecker && ((IChangeChecker)ctrl).HasChanged())
                {
                    return true;
                }

                if (CheckChanges(ctrl))
                {
                    return true;
                }
            }
            return false;
        }

        public void DoSnapshot()
        {
            DoSnapshot(this);
        }

        void DoSnapshot(System.Windows.Forms.Control control)
        {
            foreach (System.Windows.Forms.Control ctrl in control.Controls)
            {
                if (ctrl is IChangeChecker)
                {
                    ((IChangeChecker)ctrl).DoSnapshot();
                }

                DoSnapshot(ctrl);
            }
        }

        public bool IsValueValid(bool focus)
        {
            return IsValueValid(this, focus);
        }

        bool IsValueValid(System.Windows.Forms.Control control, bool focus)
        {
            foreach (System.Windows.Forms.Control ctrl in control.Controls)
            {
                // The walk stops at the first failure, so later controls are neither validated nor
                // focused.
                if (ctrl is IValidDataChecker && !((IValidDataChecker)ctrl).IsValueValid(focus))
                {
                    return false;
                }

                if (!IsValueValid(ctrl, focus))
                {
                    return false;
                }

            }

            return true;
        }
    }
}
