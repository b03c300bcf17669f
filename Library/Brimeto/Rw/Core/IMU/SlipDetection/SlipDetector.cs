/*
 * Estimates wheel slip by comparing the odometer's speed with a speed integrated from
 * accelerometer increments, after gravity is removed using the message attitude and a gravity
 * magnitude taken from leveling data. Update is the single entry point per raw IMU message. The
 * first message after a reset only re-seeds the baseline, and later messages accumulate integral
 * time, a linear drift estimate and a running squared error. Outliers beyond sigma raise
 * SlipDetected, and changes in the drift trend raise Warning. Both add the windowed slip distance
 * to the total, and every call republishes SlipInfo.
 */
using System;
using Brimeto.Rw.Core.Collections;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.Trolleys.Sensors;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;
using System.Linq;

namespace Brimeto.Rw.Core.IMU.SlipDetection
{
    /// <summary>
    /// Handles a collection of data, and can analyze it for possible slips in it.
    /// Can be re-used, by calling reset after a measurement is done. 
    /// </summary>              
    public class SlipDetector
    {
        /// <summary>
        /// Capacity of the buffer of per-message slip distances whose sum SetNewSlipStatus adds to
        /// totalSlip.
        /// </summary>
        private const int windowSize = 200;
        /// <summary>
        /// Outlier threshold in standard deviations: a sample is a jump when its squared speed
        /// error exceeds sigma² (36) times the mean squared error.
        /// </summary>
        private const int sigma = 6;
        private readonly RingBuffer<double> slipEstimate;
        private double integralTime;
        private double odometer;
        private double odometerSpeedEstimation;
        private double startSpeed;
        private double rsge;               //cumulative variance
        /// <summary>
        /// Estimated linear drift rate of the accelerometer speed, subtracted as this value times
        /// integralTime.
        /// </summary>
        private double speedEstimationStep;
        private int sampleCount;
        /// <summary>
        /// Messages since the last reset. Drift averaging changes mode after 1000, and trend checks
        /// happen at each multiple of 1000.
        /// </summary>
        private int originIndex;
        private Point2D lastPoint;
        private Vector2D lastVector;
        /// <summary>
        /// Incremented only on the first message after a reset, so it numbers reset segments rather
        /// than messages.
        /// </summary>
        private int messageIndex;
        private SlipDetectionStatus status;
        private double totalSlip;
        /// <summary>
        /// Volatile, so a change made on another thread is seen by the next Update.
        /// </summary>
        private volatile bool isEnabled;
        private volatile bool reset;
        private readonly OdometerSensor odometerSensor;
        private readonly double earthAcceleration;

        /// <summary>
        /// Without an odometer sensor the detector starts disabled; a null leveling falls back to
        /// 9.81.
        /// </summary>
        public SlipDetector(OdometerSensor odometerSensor, LevelingData leveling)
            : this(odometerSensor, ComputeEarthAcceleration(leveling), odometerSensor != null)
        {
        }

        private SlipDetector(OdometerSensor odometerSensor, double earthAcceleration, bool enabled)
        {
            this.slipEstimate = new RingBuffer<double>(windowSize);
            this.odometerSensor = odometerSensor;
            this.earthAcceleration = earthAcceleration;
            this.SlipInfo = SlipInfo.Unknown;
            this.isEnabled = enabled;
            this.reset = true;
        }

        /// <summary>
        /// Carries status, total slip and SlipInfo into a detector with a new gravity magnitude.
        /// messageIndex is decremented because the new instance starts in reset state and its first
        /// Update increments it back, keeping the segment number unchanged.
        /// </summary>
        public SlipDetector Recreate(LevelingData leveling)
        {
            return new SlipDetector(OdometerSensor, ComputeEarthAcceleration(leveling), IsEnabled)
            {
                status = status,
                totalSlip = totalSlip,
                messageIndex = messageIndex - 1,
                SlipInfo = SlipInfo
            };
        }

        /// <summary>
        /// Keeps the gravity magnitude and the enabled flag, but starts with fresh status and zero
        /// total slip.
        /// </summary>
        public SlipDetector Recreate(OdometerSensor odometerSensor)
        {
            return new SlipDetector(odometerSensor, EarthAcceleration, IsEnabled);
        }

        private static double ComputeEarthAcceleration(LevelingData leveling)
        {
            if (leveling == null)
            {
                return 1.0000 * 9.81;
            }
            // Gravity magnitude is the length of the measured leveling acceleration, e.g. (0, 0.1,
            // 9.8) gives about 9.8005.
            var id = new Vector3D(leveling.AccelX, leveling.AccelY, leveling.AccelZ);
            return id.Length();
        }

        public OdometerSensor OdometerSensor
        {
            get { return this.odometerSensor; }
        }

        public double EarthAcceleration
        {
            get { return this.earthAcceleration; }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                // Setting the same value does nothing; a real change resets, so enabling starts
                // from a fresh baseline on the next message.
                if (this.isEnabled == value)
                {
                    return;
                }
                Reset();
                this.isEnabled = value;
            }
        }

        public static bool ShouldBeEnabledFor(MeasurementPointType pointType)
        {
            // False for Invalid, StopPoint, IMSScanStop, RailSwitchStart and
            // MeasurementPauseStart; every other type, including values not listed, enables
            // detection.
            switch (pointType)
            {
                case MeasurementPointType.Invalid:
                    return false;
                case MeasurementPointType.StartPoint:
                    return true;
                case MeasurementPointType.IMSScanStart:
                    return true;
                case MeasurementPointType.StopPoint:
                    return false;
                case MeasurementPointType.IMSScanStop:
                    return false;
                case MeasurementPointType.RailSwitchStart:
                    return false;
                case MeasurementPointType.MeasurementPauseStart:
                    return false;
                case MeasurementPointType.RailSwitchEnd:
                    return true;
                case MeasurementPointType.MeasurementPauseEnd:
                    return true;
                case MeasurementPointType.TopoPoint:
                    return true;
                case MeasurementPointType.TrackPoint:
                    return true;
                case MeasurementPointType.GNSSPoint:
                    return true;
                case MeasurementPointType.ConstraintPoint:
                    return true;
                case MeasurementPointType.PlatformPoint:
                    return true;
                case MeasurementPointType.HeightReferenceAutoMark:
                    return true;
                case MeasurementPointType.HeightReferenceManualMark:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Resets slip detection...
        /// </summary>
        public void Reset()
        {
            // Only flags the reset; the buffers and integrators are re-seeded in Update from the
            // next message's odometer reading.
            status = SlipDetectionStatus.Unknown;
            totalSlip = 0;
            reset = true;
            SlipInfo = SlipInfo.Unknown;
        }

        /// <summary>
        /// Compares the odometer movement of a raw IMU message with the measured accelerations
        /// and updates the slip information.
        /// </summary>        
        public void Update(ImuRawDataMessage message)
        {
            // With no sensor, or while disabled, Unknown is published and no state changes.
            if (this.odometerSensor == null)
            {
                SlipInfo = SlipInfo.Unknown;
                return;
            }
            if (!this.isEnabled)
            {
                SlipInfo = SlipInfo.Unknown;
                return;
            }

            // The first message after a reset only captures the odometer baseline and publishes
            // AllFine with zero speeds; nothing is integrated for it.
            if (this.reset)
            {
                this.reset = false;
                messageIndex++;
                this.slipEstimate.Clear();
                this.integralTime = 0;
                this.odometer = this.odometerSensor.FromRaw(message.OdometerRaw);
                this.odometerSpeedEstimation = 0;
                this.startSpeed = 0;
                this.rsge = 0;
                this.speedEstimationStep = 0;
                this.sampleCount = 0;
                this.originIndex = 0;
                this.lastPoint = Point2D.Undefined;
                this.lastVector = Vector2D.Undefined;
                ComputingSlips(message.TimestampMs);
                return;
            }

            // raw_tic is this message's integration interval: it scales the gravity term and turns
            // speed into distance below.
            double raw_tic = message.AccelerometerIntegralTime;
            integralTime += raw_tic;

            double newOdometer = this.odometerSensor.FromRaw(message.OdometerRaw);
            // Old minus new over the interval, so the speed is positive when the converted reading
            // decreases.
            odometerSpeedEstimation = (odometer - newOdometer) / raw_tic;
            odometer = newOdometer;

            //determine the coordinate system of the message...
            TrolleyIMUDataPoint.ComputeCoordinateSystem(message.Yaw, message.Pitch, message.Roll, out Vector3D ex, out Vector3D ey, out Vector3D ez);
            var cs = new CoordinateSystem3D(ey, ex, ez);
            Matrix3D rotation = cs.GetInverseRotation();

            //generate the gravity acceleration in the IMS...           
            var gravityInRobot = rotation * Vector3D.ZAxis * this.earthAcceleration;                        

            // Gravity's Y component times the interval is a velocity change, so AccelerationX is
            // treated as a per-interval increment. Gravity is removed from it, and the result is
            // summed into startSpeed, the accelerometer-integrated speed.
            double a1 = -message.AccelerationX - (gravityInRobot.Y * raw_tic);
            startSpeed += a1;

            // Odometer speed minus integrated speed. speedEstimate then removes the linear drift,
            // e.g. a step of 0.01 after 20 s of integral time subtracts 0.2.
            double speedByAccelerometers = odometerSpeedEstimation - startSpeed;
            double speedEstimate = speedByAccelerometers - speedEstimationStep * integralTime;

            // Stored as distance, so the window sum is a slip length.
            this.slipEstimate.Add(speedEstimate * raw_tic);

            //sudden jumps
            if (sampleCount > 10)
            {
                double suspectedWeight = this.rsge / (sampleCount - 1);
                double checkSum = sigma * sigma * suspectedWeight;
                if (speedEstimate * speedEstimate > checkSum)
                {
                    SetNewSlipStatus(SlipDetectionStatus.SlipDetected);
                    ComputingSlips(message.TimestampMs);
                    return;
                }
            }

            // rolling mean updates :)
            if (odometerSpeedEstimation * odometerSpeedEstimation > 0)
            {
                sampleCount++;
                this.rsge += speedEstimate * speedEstimate;
            }

            // possible warning
            this.originIndex++;
            // For the first 1000 messages this is an incremental mean of speed per time (x1, then
            // (x1+x2)/2, and so on); afterwards each new value gets weight 1/1001.
            if (this.originIndex <= 1000)
            {
                this.speedEstimationStep += (speedByAccelerometers / integralTime - this.speedEstimationStep) / this.originIndex;
            }
            else
            {
                this.speedEstimationStep = (speedByAccelerometers / integralTime + 1000 * this.speedEstimationStep) / 1001;

                // Trend checks are only reached after 1000 messages.
                if (DetectPossibleSlips())
                {
                    this.SetNewSlipStatus(SlipDetectionStatus.Warning);
                }
            }
            ComputingSlips(message.TimestampMs);
        }       

        public SlipInfo SlipInfo { get; private set; }

        /// <summary>
        /// Acts only at multiples of 1000 with odometer speed above 0.1. It stores the point
        /// (integral time, drift), builds a vector from the previous point, and warns when
        /// consecutive vectors turn by more than the threshold. The first warning is therefore
        /// possible at originIndex 4000: point at 2000, vector at 3000, comparison at 4000. A
        /// warning returns before the stored point and vector are updated.
        /// </summary>
        bool DetectPossibleSlips()
        {
            if (this.originIndex % 1000 != 0)
            {
                return false;
            }

            if (this.odometerSpeedEstimation <= 0.1)
            {
                return false;
            }

            if (!this.lastPoint.IsUndefined)
            {
                var vector = new Vector2D(lastPoint, new Point2D(this.integralTime, this.speedEstimationStep));
                if (!this.lastVector.IsUndefined)
                {
                    // The threshold shrinks as integral time grows, e.g. 10 s gives about 1.67e-4.
                    if (this.lastVector.InnerAngle(vector) > 1e-4 / (0.06 * this.integralTime))
                    {
                        return true;
                    }
                }
                this.lastVector = vector;
            }
            this.lastPoint = new Point2D(this.integralTime, this.speedEstimationStep);
            return false;
        }

        void SetNewSlipStatus(SlipDetectionStatus newStatus)
        {
            // The absolute window sum is added, then the window is cleared so the same distances
            // are not counted twice.
            this.totalSlip += Math.Abs(this.slipEstimate.Sum());
            // Status only escalates, following the enum's order.
            if (newStatus > status)
            {
                this.status = newStatus;
            }
            slipEstimate.Clear();
        }

        void ComputingSlips(int timestampMs)
        {
            // A computed result upgrades Unknown to AllFine.
            if (status == SlipDetectionStatus.Unknown)
            {
                this.status = SlipDetectionStatus.AllFine;
            }
            // The integrated speed plus the linear drift term.
            var correctedSpeed = this.startSpeed + this.speedEstimationStep * integralTime;
            SlipInfo = new SlipInfo(status, timestampMs, this.messageIndex, this.totalSlip, this.odometerSpeedEstimation, correctedSpeed);
        }
    }
}
