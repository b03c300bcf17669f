using System;

using AlneLor;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Defines settable elements of output of cant design procedures.
    /// </summary>
    public class MemCantElement
    {
        /// <summary>
        /// Chainage and design speed start at 1e8, far outside any real alignment, so an element
        /// that was never set is easy to spot.
        /// </summary>
        private double _chainage = 1e8;
        private double _designSpeed = 1e8;
        /// <summary>
        /// Default application points sit symmetrically at -0.75 m and +0.75 m from the centre
        /// line.
        /// </summary>
        private double _leftOffset = -0.75;
        private double _rightOffset = 0.75;
        private double _leftCant;
        private double _rightCant;
        private RampType _rampType;
        private ErrorStatus _status = ErrorStatus.Normal;
        //
        //Constructer
        //
        /// <summary><see cref="CantElement.CantElement(double, double, double, double, double, double, RampType, ErrorStatus)"/></summary>
        public MemCantElement(double chainage, double leftOffset, double leftCant, double rightOffset,
               double rightCant, double designSpeed, RampType rampType, ErrorStatus status)
        {
            _chainage = chainage;
            _leftOffset = leftOffset;
            _leftCant = leftCant;
            _rightOffset = rightOffset;
            _rightCant = rightCant;
            _rampType = rampType;
            // The status is taken as given, so a clone keeps any Unacceptable or Warning mark set
            // by a list check.
            _status = status;
            _designSpeed = designSpeed;
        }
        /// <summary> See <see cref="CantElement.CantElement()"/></summary>
        public MemCantElement() : this(1e8, -0.75, 0, 0.75, 0, 1e8, RampType.Const, ErrorStatus.Unacceptable) { }
        //
        //public Method
        //
        /// <summary> Import data from CantElement. </summary>
        public void Import(CantElement cantElem)
        {
            _chainage = cantElem.Chainage;
            _leftOffset = cantElem.LeftOffset;
            _leftCant = cantElem.LeftCant;
            _rightOffset = cantElem.RightOffset;
            _rightCant = cantElem.RightCant;
            _rampType = cantElem.RampType;
            // Imported data is always treated as Normal; any status from an earlier check is
            // dropped.
            _status = ErrorStatus.Normal;
            _designSpeed = cantElem.DesignSpeed;
        }
        /// <summary> Returns clone of this instance. </summary>
        public MemCantElement clone()
        {
            // The copy is field by field, so editing the clone leaves this instance unchanged.
            return new MemCantElement(Chainage, LeftOffset, LeftCant, RightOffset, RightCant,
                                                      DesignSpeed, RampType, Status);
        }
        //
        //public properties
        //
        /// <summary>
        /// Gets or sets the chainage (m) of registered cant point.
        /// </summary>
        public double Chainage { get { return _chainage; } set { _chainage = value; } }
        /// <summary>
        /// Gets or sets the offset (m) of left cant application point.
        /// </summary>
        public double LeftOffset { get { return _leftOffset; } set { _leftOffset = value; } }
        /// <summary>
        /// Gets or sets the cant (proper for the application) (m) at left cant application point.
        /// </summary>
        public double LeftCant { get { return _leftCant; } set { _leftCant = value; } }
        /// <summary>
        /// Gets or sets the offset (m) of right cant application point.
        /// </summary>
        public double RightOffset { get { return _rightOffset; } set { _rightOffset = value; } }
        /// <summary>
        /// Gets or sets the cant (proper for the application) (m) at right cant application point.
        /// </summary>
        public double RightCant { get { return _rightCant; } set { _rightCant = value; } }
        /// <summary>
        /// Gets or sets the design speed at the point. (KPH)
        /// </summary>
        public double DesignSpeed { get { return _designSpeed; } set { _designSpeed = value; } }
        /// <summary>
        /// Gets or sets the type of elevation profile from prior element to this elemement.
        /// </summary>
        public RampType RampType { get { return _rampType; } set { _rampType = value; } }
        /// <summary>
        /// Gets or sets the status of this instance.
        /// </summary>
        public ErrorStatus Status { get { return _status; } set { _status = value; } }
        //
        //public override Method
        //
        /// <summary>
        /// Returns the values of this instance as a comma-separated string.
        /// </summary>
        public override string ToString()
        {
            // The numbers keep their decimal points, so each one is a single field. Design speed is
            // not written, and the ramp type and status go out as integer enum values.
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", Format.lockLeft(_chainage, 2, 7),
                                                                       Format.lockLeft(_leftOffset, 4, 7),
                                                                       Format.lockLeft(_leftCant, 4, 8),
                                                                       Format.lockLeft(_rightOffset, 4, 7),
                                                                       Format.lockLeft(_rightCant, 4, 8),
                                                                       Convert.ToInt32(_rampType),
                                                                       Convert.ToInt32(_status));
        }
    }
}
