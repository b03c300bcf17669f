/*
 * Models a GNSS antenna mounted on a trolley pick-up point and converts between that point's
 * origin and the antenna phase centre. The two frames differ by a vertical shift of
 * AntennaHeightOffset + PhaseCenterOffset, combined with the pick-up point's own transform. The
 * PickUpPoint setter keeps the link in both directions. The transform and offset methods
 * dereference PickUpPoint, so they need it to be set first.
 */
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.GNSS
{
    public class GNSSAntenna : IPickUpee, IDevice
    {
        /// <summary>
        /// Back-reference to the mounting point, kept in step with PickUpPoint.PickUpee by the
        /// property setter.
        /// </summary>
        private PickUpPoint _pickUpPoint;
        private string _antennaType;
        private double _antennaHeightOffset;
        private double _phaseCenterOffset;

        #region Init Methods

        public GNSSAntenna(string antennaType, double antennaHeightOffset, double phaseCenterOffset)
        {
            AntennaHeightOffset = antennaHeightOffset;
            AntennaType = antennaType;
            PhaseCenterOffset = phaseCenterOffset;
        }

        protected GNSSAntenna()
        {
            AntennaType = string.Empty;
            // NaN marks offsets that are not yet set; any transform or height built from them will
            // also be NaN.
            AntennaHeightOffset = double.NaN;
            PhaseCenterOffset = double.NaN;
        }
        #endregion



        public PickUpPoint PickUpPoint
        {
            get => _pickUpPoint;
            set
            {
                if (!ReferenceEquals(_pickUpPoint, value))
                {
                    var oldValue = _pickUpPoint;
                    // The field is cleared before detaching the old point. A re-entrant call that
                    // sets this property to null then finds it already null and stops at the
                    // ReferenceEquals check.
                    _pickUpPoint = null;
                    if (oldValue != null)
                    {
                        oldValue.PickUpee = null;
                    }
                    _pickUpPoint = value;
                    if (_pickUpPoint != null)
                    {
                        _pickUpPoint.PickUpee = this;
                    }
                }
            }
        }

        public Point3D CalculateOffsetFromPhaseCenterToOrigin()
        {
            var approxTransformation = CreateTransformationMatrixFromPhaseCenterToOrigin();
            // Applying the transform to the zero point yields just its translation part.
            return approxTransformation * new Point3D(0, 0, 0);
        }

        public Point3D CalculateOffsetFromOriginToPhaseCenter()
        {
            var approxTransformation = CreateTransformationMatrixFromOriginToPhaseCenter();
            return approxTransformation * new Point3D(0, 0, 0);
        }

        public AffineTransform3D CreateTransformationMatrixFromPhaseCenterToOrigin()
        {
            // The vertical shift is applied first and the pick-up point transform second. For
            // offsets 0.10 and 0.05, a point moves −0.15 m in Z before entering the pick-up frame.
            var approxTransformation = PickUpPoint.CreateTransformationMatrixFromOrigin() * new AffineTransform3D(new Vector3D(0, 0, -(AntennaHeightOffset + PhaseCenterOffset)));
            return approxTransformation;
        }

        public AffineTransform3D CreateTransformationMatrixFromOriginToPhaseCenter()
        {
            // This composes the same pieces in the reverse order, with a +Z shift, as the inverse
            // of the phase-centre-to-origin path.
            var approxTransformation = new AffineTransform3D(new Vector3D(0, 0, AntennaHeightOffset + PhaseCenterOffset)) * PickUpPoint.CreateTransformationMatrixToOrigin();
            return approxTransformation;
        }

        /// <summary>
        /// Returns the antenna height that is displayed in the Worky user interface.
        /// It is the height between the PickUpPoint of the corresponding trolley and the 
        /// antenna phase center.
        /// </summary>
        public double GetAntennaHeightToDisplay()
        {
            var trolley = this.FindDevicesByType<ITrolley>().FirstOrDefault();
            PickUpPoint pickUpPoint = trolley?.FindPupByDevice(this);
            // NaN covers two cases: there is no trolley, or the trolley has no pick-up point
            // holding this antenna.
            if (pickUpPoint == null) return double.NaN;
            // The displayed height covers the mechanical part above the pick-up point plus the
            // phase centre offset.
            Point3D pupInLocalCS = pickUpPoint.CalculateFromOrigin(this.CalculateOffsetFromOriginToPhaseCenter());
            return pupInLocalCS.Z;
        }

        public string AntennaType
        {
            get => _antennaType;
            protected set => _antennaType = value;
        }
        
        
        /// <summary>
        /// Distance in m
        /// </summary>
        public double AntennaHeightOffset
        {
            get => _antennaHeightOffset;
            set => _antennaHeightOffset = value;
        }

        /// <summary>
        /// Distance in m
        /// </summary>
        public double PhaseCenterOffset
        {
            get => _phaseCenterOffset;
            set => _phaseCenterOffset = value;
        }

        public override string ToString()
        {
            // Invariant formatting keeps a dot decimal. For example, offsets 0.1 and 0.05 give "T
            // (Height=0.15 = Offset=0.1 + PC-Offset=0.05)".
            return string.Format(NumberFormatInfo.InvariantInfo, "{0} (Height={1} = Offset={2} + PC-Offset={3})", AntennaType,
                AntennaHeightOffset + PhaseCenterOffset, AntennaHeightOffset, PhaseCenterOffset);
        }
    }
}
