/*
 * Lists distances as strings formatted by a DistanceUnit and turns the selection or typed text
 * back into a metric value. AddValues sets the unit and decimal places that later formatting and
 * parsing use, so it must run before values are set or read. Setting SelectedMetricValue picks the
 * matching item in a drop-down list, or writes formatted text in an editable box, and then takes a
 * snapshot. GetMetricValue parses the current text through the unit, and IsValueValid checks the
 * result against the optional inclusive Min and Max.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Veldemex.Units;
using Brimeto.Rw.Interfaces.UI;

namespace Brimeto.Rw.UI.Forms
{
    public class RwDistanceComboBox : ComboBox, IValidDataChecker
    {
        private DistanceUnit _DistanceUnit;
        private int _DecPlaces = 2;
        private double _Min = double.NaN;
        private double _Max = double.NaN;
        private double _Value = double.NaN;
        private string _OrigSelection = string.Empty;

        public RwDistanceComboBox()
        {
            // By default a value with no matching item selects the first entry instead of keeping
            // the old selection.
            SelectFirstOnFailure = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectFirstOnFailure { get; set; }

        /// <summary>
        /// Items are appended and never cleared, and a null array adds nothing; the unit given here
        /// also replaces the one used to parse items added earlier.
        /// </summary>
        public void AddValues(DistanceUnit distUnit, int decPlaces, params double[] numbers)
        {
            _DistanceUnit = distUnit;
            _DecPlaces = decPlaces;

            if (numbers != null)
            {
                foreach (double number in numbers)
                {
                    Items.Add(_DistanceUnit.GetValueAsString(number, _DecPlaces));
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SelectedMetricValue
        {
            get { return GetMetricValue(); }
            // A NaN value is ignored entirely, with no change to the selection and no new
            // snapshot.
            set
            {
                if (!double.IsNaN(value))
                {
                    // A drop-down list cannot take free text, so the value has to match an
                    // existing item.
                    if (DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        SelectValue(value);
                    }

                    else if (_DistanceUnit != null)
                    {
                        Text = _DistanceUnit.GetValueAsString(value, _DecPlaces);
                    }
                    // The snapshot makes the value just set count as unchanged for HasChanged.
                    DoSnapshot();
                }
            }
        }

        /// <summary>
        /// Returns true only when an item matches; it returns false for NaN, for no match and also
        /// when it falls back to the first item.
        /// </summary>
        private bool SelectValue(double number)
        {
            object newSelection = null;

            if (!double.IsNaN(number))
            {
                foreach (object item in Items)
                {
                    var stringValue = item.ToString();

                    double comboValue = ParseValue(stringValue);
                    // Items are compared after parsing, within 1e-7; an item that parses to 1.25
                    // matches 1.25 but not 1.2501.
                    if (!double.IsNaN(comboValue) && Math.Abs(number - comboValue) < 0.0000001)
                    {
                        newSelection = item;
                        break;
                    }
                }
            }

            if (newSelection != null)
            {
                SelectedItem = newSelection;
                return true;
            }

            else if (SelectFirstOnFailure && Items.Count > 0)
            {
                SelectedIndex = 0;
            }

            return false;
        }

        /// <summary>
        /// Returns NaN for null or empty text and for any exception from the unit, including when
        /// no unit has been set.
        /// </summary>
        private double ParseValue(string strValue)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    return _DistanceUnit.GetMetricValue(strValue);
                }
                catch
                {
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// NaN, the default, leaves the lower bound unchecked; the same holds for Max.
        /// </summary>
        [DefaultValue(double.NaN)]
        [Browsable(true)]
        public virtual double Min
        {
            get { return _Min; }
            set { _Min = value; }
        }

        [DefaultValue(double.NaN)]
        [Browsable(true)]
        public virtual double Max
        {
            get { return _Max; }
            set { _Max = value; }
        }

        /// <summary>
        /// A NaN value is always invalid, and both bounds are inclusive; with Min 0 and Max 10, 10
        /// is valid and 10.01 is not.
        /// </summary>
        public bool CheckMinMax(double value)
        {
            bool valid = false;

            if (!double.IsNaN(value))
            {

                if (!double.IsNaN(_Min) && value < _Min)
                {
                    return false;
                }

                if (!double.IsNaN(_Max) && value > _Max)
                {
                    return false;
                }

                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Parses the text when the stored value is NaN or the text has changed since the snapshot,
        /// and gives NaN for empty text, a missing unit or text the unit cannot read.
        /// </summary>
        public double GetMetricValue()
        {
            double val = double.NaN;

            if (double.IsNaN(_Value) || HasChanged())
            {
                if (!string.IsNullOrEmpty(Text) && _DistanceUnit != null)
                {
                    try
                    {
                        val = _DistanceUnit.GetMetricValue(Text);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                val = _Value;
            }

            return val;
        }

        /// <summary>
        /// When it returns false, value is NaN; when true, value is parsed again after validation.
        /// </summary>
        public bool GetAndCheckMetricValue(out double value, bool focus)
        {
            value = double.NaN;

            if (IsValueValid(focus))
            {
                value = GetMetricValue();
                return true;
            }

            return false;
        }

        /// <summary>
        /// On failure with focus requested, the box takes focus and selects its text so the user
        /// can type over it.
        /// </summary>
        public bool IsValueValid(bool focus)
        {
            bool ret = CheckMinMax(GetMetricValue());

            if (!ret & focus)
            {
                this.Focus();
                this.SelectAll();
            }

            return ret;
        }

        /// <summary>
        /// A disabled box never reports a change; the snapshot starts empty, so any text shown
        /// before the first DoSnapshot counts as changed.
        /// </summary>
        public virtual bool HasChanged()
        {
            return Enabled && !Text.Equals(_OrigSelection);
        }

        public void DoSnapshot()
        {
            _OrigSelection = Text;
        }
    }
}
