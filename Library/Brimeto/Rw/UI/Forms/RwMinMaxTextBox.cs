using System.ComponentModel;

namespace Brimeto.Rw.UI.Forms
{
    /// <summary>
    /// Change-tracking text box with optional inclusive limits; NaN means no limit on that side.
    /// </summary>
    public class RwMinMaxTextBox : RwChangedTextBox
    {
        private double _Min = double.NaN;
        private double _Max = double.NaN;

        public RwMinMaxTextBox() : base()
        {
        }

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
        /// NaN is always invalid; a NaN limit means that side is not checked.
        /// </summary>
        public bool CheckMinMax(double value)
        {
            if (double.IsNaN(value))
            {
                return false;
            }

            if (!double.IsNaN(_Min) && value < _Min)
            {
                return false;
            }

            return double.IsNaN(_Max) || value <= _Max;
        }
    }
}
