using System;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Defines settable elements of output of gauge extension design.
    /// </summary>
    public class MemGaugeExtElem
    {
        //
        //private Field
        //
        private double _chainage = 1e8;
        /// <summary>
        /// Extensions start at 1e8 so that an unset value is rejected by any extension limit check.
        /// </summary>
        private double _leftExtension = 1e8;
        private double _rightExtension = 1e8;
        private ErrorStatus _status = ErrorStatus.Normal;
        //
        //Constructer
        //
        /// <summary> See <see cref="GaugeExtElement.GaugeExtElement(double, double, double, double, double, ErrorStatus)"/></summary>
        public MemGaugeExtElem(double chainage, double leftExtension, double rightExtension, ErrorStatus status)
        {
            // The given status is kept, so clones keep their check marks.
            _chainage = chainage;
            _leftExtension = leftExtension;
            _rightExtension = rightExtension;
            _status = status;
        }
        /// <summary> See <see cref="GaugeExtElement.GaugeExtElement()"/></summary>
        public MemGaugeExtElem() : this(1e8, 1e8, 1e8, ErrorStatus.Unacceptable) { }
        //
        //public Method
        //
        /// <summary> Import data from GaugeExtElement. </summary>
        public void Import(GaugeExtElement gaugeExtElem)
        {
            _chainage = gaugeExtElem.Chainage;
            _leftExtension = gaugeExtElem.LeftExtension;
            _rightExtension = gaugeExtElem.RightExtension;
            // Import always resets the status to Normal.
            _status = ErrorStatus.Normal;
        }
        /// <summary> Returns a clone of the instance. </summary>
        public MemGaugeExtElem clone()
        {
            return new MemGaugeExtElem(Chainage, LeftExtension, RightExtension, Status);
        }
        //
        //public properties
        //
        /// <summary> Gets or sets the chainage (m) of this instance. </summary>
        public double Chainage { get { return _chainage; } set { _chainage = value; } }
        /// <summary> Gets or sets the gauge widenning at left in m at this pos. </summary>
        public double LeftExtension { get { return _leftExtension; } set { _leftExtension = value; } }
        /// <summary> Gets or sets the gauge widenning at right in m at this poos.</summary>
        public double RightExtension { get { return _rightExtension; } set { _rightExtension = value; } }
        /// <summary> Gets or sets the status of this instance.</summary>
        public ErrorStatus Status { get { return _status; } set { _status = value; } }
        //
        //public override Method
        //
        /// <summary> Returns the values of this instance as a comma-separated string. </summary>
        public override string ToString()
        {
            // Decimal points become commas, so each number spans two fields. The status is written
            // as its integer enum value.
            return string.Format("{0},{1},{2},{3}", Format.lockLeft(Chainage, 2, 7).Replace(".", ","),
                                                   Format.lockLeft(LeftExtension, 4, 8).Replace(".", ","),
                                                   Format.lockLeft(RightExtension, 4, 8).Replace(".", ","), Convert.ToInt32(Status));
        }
    }
}
