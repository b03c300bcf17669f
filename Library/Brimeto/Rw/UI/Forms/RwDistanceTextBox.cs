/*
 * Holds a distance as text in a chosen DistanceUnit and returns it in metric. SetValue keeps the
 * exact value and unit and shows either the formatted value or NaNValue. GetMetricValue returns
 * that stored value while HasChanged reports no edit, so with two decimal places the rounded text
 * is not what comes back. After an edit it parses the text instead, and IsValueValid checks that
 * result against the inherited Min and Max.
 */
using System.ComponentModel;
using Veldemex.Units;
using Brimeto.Rw.Interfaces.UI;

namespace Brimeto.Rw.UI.Forms
{
    public class RwDistanceTextBox : RwMinMaxTextBox, IValidDataChecker
    {
        protected DistanceUnit _DistanceUnit;
        private double _Value = double.NaN;

        public RwDistanceTextBox() : base()
        {
            // NaNValue is the text shown when the value is NaN or there is no unit; it is empty by
            // default.
            NaNValue = "";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NaNValue { get; set; }

        /// <summary>
        /// Unlike the angle box, the shorter overloads keep the current Min and Max.
        /// </summary>
        public void SetValue(double value, DistanceUnit distanceUnit, int decPlaces)
        {
            SetValue(value, this.Min, this.Max, distanceUnit, decPlaces, false);
        }

        public void SetValue(double value, DistanceUnit distanceUnit, int decPlaces, bool addExtension)
        {
            SetValue(value, this.Min, this.Max, distanceUnit, decPlaces, addExtension);
        }

        public void SetValue(double value, double min, double max, DistanceUnit distanceUnit, int decPlaces, bool addExtension)
        {
            _DistanceUnit = distanceUnit;
            Min = min;
            Max = max;
            _Value = value;

            // With a NaN value or no unit, the box shows NaNValue, and GetMetricValue returns the
            // stored value while that text is unedited.
            if (!double.IsNaN(value) && _DistanceUnit != null)
            {
                Text = _DistanceUnit.GetValueAsString(value, decPlaces, addExtension);
            }
            else
            {
                Text = NaNValue;
            }
        }

        /// <summary>
        /// After an edit, empty text, a missing unit or text the unit cannot read all give NaN.
        /// </summary>
        public double GetMetricValue()
        {
            double val = double.NaN;

            if (HasChanged())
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
    }
}
