/*
 * Records the text or checked state of every control in a tree as a baseline, then reports whether
 * any current value differs from it. MakeSnapshot resets the baseline to the current values.
 */
using System;
using Brimeto.Rw.UI.Forms.Misc;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;

namespace Brimeto.Rw.UI.Forms
{

    public class SnapshotMaker
    {
        List<Pair<Control, string>> _ValueList = new List<Pair<Control, string>>();

        /// <summary>
        /// Starts from the control's children, so the control itself is not recorded.
        /// </summary>
        public SnapshotMaker(Control control) :
            this(control.Controls)
        {
        }

        public SnapshotMaker(IEnumerable controlList)
        {
            _ValueList.Clear();
            CreateControlList(controlList);
        }

        void CreateControlList(IEnumerable controlList)
        {
            foreach (Control control in controlList)
            {
                AddControl(control);
            }
        }

        /// <summary>
        /// Forms are not recorded, but their children are. Each control is visited before its
        /// children, depth first.
        /// </summary>
        public void AddControl(Control control)
        {
            if (!(control is Form))
            {
                var pair = new Pair<Control, string>(control, GetText(control));
                _ValueList.Add(pair);
            }
            if (control.Controls.Count > 0)
            {
                CreateControlList(control.Controls);
            }
        }

        /// <summary>
        /// Makes the current values the new baseline, so IsUnchanged returns true until something
        /// changes again.
        /// </summary>
        public void MakeSnapshot()
        {
            foreach (Pair<Control, string> pair in _ValueList)
            {
                pair.Second = GetText(pair.First);
            }
        }


        /// <summary>
        /// Check boxes and radio buttons give "True" or "False", other controls their Text, and
        /// null gives an empty string.
        /// </summary>
        static String GetText(Control control)
        {
            if (control != null)
            {
                CheckBox checkBox = control as CheckBox;
                if (checkBox != null)
                {
                    return checkBox.Checked.ToString();
                }
                RadioButton radioButton = control as RadioButton;
                if (radioButton != null)
                {
                    return radioButton.Checked.ToString();
                }

                return control.Text;
            }
            return "";
        }

        public bool HasChanged()
        {
            return !IsUnchanged();
        }

        /// <summary>
        /// Stops at the first control whose value differs from its baseline. An empty list counts
        /// as unchanged.
        /// </summary>
        public bool IsUnchanged()
        {
            bool isUnchanged = true;
            foreach (Pair<Control, string> pair in _ValueList)
            {
                String newValue = GetText(pair.First);
                if (!pair.Second.Equals(newValue))
                {
                    return false;
                }
            }

            return isUnchanged;
        }

        /// <summary>
        /// Removes all tracked controls, so later checks always report unchanged.
        /// </summary>
        public void Clear()
        {
            _ValueList.Clear();
        }
    }
}
