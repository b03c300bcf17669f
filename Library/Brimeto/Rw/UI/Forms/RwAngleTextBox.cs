/*
 * Holds an angle as text in a chosen AngleUnit. SetValue keeps the exact value and unit and shows
 * the value formatted to the given decimal places. GetGonValue returns that stored value while
 * HasChanged reports no edit, so rounding in the displayed text is not read back. After an edit it
 * parses the text through the unit instead. IsValueValid applies the inherited Min and Max check
 * to that result.
 */
using Brimeto.Rw.Interfaces.UI;
using Veldemex.Units;

namespace Brimeto.Rw.UI.Forms
{
    public class RwAngleTextBox : RwMinMaxTextBox, IValidDataChecker
    {
        private AngleUnit _AngleUnit;
        private double _Value = double.NaN;

        public RwAngleTextBox() : base()
        {
        }

        /// <summary>
        /// The shorter overloads pass NaN for both limits, replacing any Min and Max set before.
        /// </summary>
        public void SetValue(double value, AngleUnit angleUnit, int decPlaces)
        {
            SetValue(value, double.NaN, double.NaN, angleUnit, decPlaces, false);
        }

        public void SetValue(double value, AngleUnit angleUnit, int decPlaces, bool addExtension)
        {
            SetValue(value, double.NaN, double.NaN, angleUnit, decPlaces, addExtension);
        }

        public void SetValue(double value, double min, double max, AngleUnit angleUnit, int decPlaces, bool addExtension)
        {
            _AngleUnit = angleUnit;
            Min = min;
            Max = max;
            _Value = value;
            Text = _AngleUnit.GetValueAsString(value, decPlaces, addExtension);
        }

        /// <summary>
        /// Returns NaN when the edited text is empty or the unit cannot parse it; when nothing was
        /// edited it returns the value given to SetValue without converting it.
        /// </summary>
        public double GetGonValue()
        {
            double val = double.NaN;

            if (HasChanged())
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    try
                    {
                        val = _AngleUnit.GetAngleInGons(Text);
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

        public bool GetAndCheckGonValue(out double value, bool focus)
        {
            value = double.NaN;

            if (IsValueValid(focus))
            {
                value = GetGonValue();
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
            bool ret = CheckMinMax(GetGonValue());

            if (!ret & focus)
            {
                this.Focus();
                this.SelectAll();
            }

            return ret;
        }
    }
}
