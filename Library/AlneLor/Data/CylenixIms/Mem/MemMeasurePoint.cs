/*
 * Keeps all of a measure point's values in memory as plain fields, so a point can be built, copied
 * from another MeasurePoint and edited with no store behind it. Both constructors that take values
 * and every Init overload funnel into SetValues, which assigns the whole set in one place. The
 * line or job passed to Init is never read. Delete always throws, so these points cannot be
 * removed through the MeasurePoint API.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms.PointMeasurements;

namespace AlneLor.Data.CylenixIms.Mem {
  public class MemMeasurePoint : MeasurePoint {
    private string _code;
    private int _pointId;
    private long _embeddedTS;
    private DateTime _timestamp;
    private ImuPointType _pointType;
    private double _refEast;
    private double _refNorth;
    private double _refElevation;
    private double _inclination;
    private double _gauge;
    private int _odometerRaw;
    private PointMeasurement _measurement;
    private TrolleyAdapterPosition _adapterPosition;
    private Trolley _trolley;
    private TrolleyOrientation _trolleyOrientation;
    private TrolleyCalibration _trolleyCalibration;
    private Imu _imu;
    private ImuCalibrationResult _imuCalibration;
    private bool _disabled;
    private bool _isChordPoint;
    private string _name;
    private double _east;
    private double _north;
    private double _elevation;
    private GnssMeasurement _gnssMeasurement;

    /// <summary>
    /// Each property here is a bare field wrapper with no checks, so any value given, including
    /// null, is stored as it is.
    /// </summary>
    public override string Code { get { return _code; } set { _code = value; } }

    public override int PointId { get { return _pointId; } set { _pointId = value; } }

    public override long EmbeddedTS { get { return _embeddedTS; } set { _embeddedTS = value; } }

    public override DateTime Timestamp { get { return _timestamp; } set { _timestamp = value; } }

    public override ImuPointType PointType { get { return _pointType; } set { _pointType = value; } }
    
    public override double RefEast { get { return _refEast; } set { _refEast = value; } }

    public override double RefNorth { get { return _refNorth; } set { _refNorth = value; } }

    public override double RefElevation { get { return _refElevation; } set { _refElevation = value; } }

    public override double Inclination { get { return _inclination; } set { _inclination = value; } }

    public override double Gauge { get { return _gauge; } set { _gauge = value; } }

    public override int OdometerRaw { get { return _odometerRaw; } set { _odometerRaw = value; } }

    public override PointMeasurement Measurement { get { return _measurement; } set { _measurement = value; } }

    public override TrolleyAdapterPosition TrolleyAdapterPosition { get { return _adapterPosition; } set { _adapterPosition = value; } }

    public override Trolley Trolley { get { return _trolley; } set { _trolley = value; } }

    public override TrolleyOrientation TrolleyOrientation { get { return _trolleyOrientation; } set { _trolleyOrientation = value; } }

    public override TrolleyCalibration TrolleyCalibration { get { return _trolleyCalibration; } set { _trolleyCalibration = value; } }

    public override Imu Imu { get { return _imu; } set { _imu = value; } }

    public override ImuCalibrationResult ImuCalibration { get { return _imuCalibration; } set { _imuCalibration = value; } }

    public override bool Disabled { get { return _disabled; } set { _disabled = value; } }

    public override bool IsChordPoint { get { return _isChordPoint; } set { _isChordPoint = value; } }

    public override string Name { get { return _name; } set { _name = value; } }

    public override double East { get { return _east; } set { _east = value; } }

    public override double North { get { return _north; } set { _north = value; } }

    public override double Elevation { get { return _elevation; } set { _elevation = value; } }

    public override GnssMeasurement GnssMeasurement { get { return _gnssMeasurement; } set { _gnssMeasurement = value; } }

    /// <summary>
    /// Every call throws NotSupportedException, so code that deletes points must avoid or handle
    /// points of this type.
    /// </summary>
    public override void Delete() {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Leaves every field at its default: null references, zero numbers, false flags, and
    /// DateTime.MinValue for Timestamp.
    /// </summary>
    public MemMeasurePoint() { }

    /// <summary>
    /// Reads every value that SetValues takes from point, which therefore must not be null.
    /// Disabled is not among these values, so a copy starts with Disabled false even when the
    /// source is disabled.
    /// </summary>
    public MemMeasurePoint(MeasurePoint point) {
      SetValues(point.PointType, point.Name, point.Code, point.PointId, point.East, point.North, point.Elevation, point.RefEast, point.RefNorth, point.RefElevation, point.Inclination, point.Gauge, point.OdometerRaw, point.Measurement, point.GnssMeasurement, point.TrolleyAdapterPosition, point.Trolley, point.TrolleyOrientation, point.TrolleyCalibration, point.Imu, point.ImuCalibration, point.EmbeddedTS, point.IsChordPoint, point.Timestamp);
    }

    /// <summary>
    /// Performs the same copy as the MeasurePoint constructor; the line argument is not read, and
    /// only point's values are taken.
    /// </summary>
    public override void Init(MeasureLine line, MeasurePoint point) {
      SetValues(point.PointType, point.Name, point.Code, point.PointId, point.East, point.North, point.Elevation, point.RefEast, point.RefNorth, point.RefElevation, point.Inclination, point.Gauge, point.OdometerRaw, point.Measurement, point.GnssMeasurement, point.TrolleyAdapterPosition, point.Trolley, point.TrolleyOrientation, point.TrolleyCalibration, point.Imu, point.ImuCalibration, point.EmbeddedTS, point.IsChordPoint, point.Timestamp);
    }

    /// <summary>
    /// Performs the same copy as the line overload; the job argument is not read.
    /// </summary>
    public override void Init(Job job, MeasurePoint point) {
      SetValues(point.PointType, point.Name, point.Code, point.PointId, point.East, point.North, point.Elevation, point.RefEast, point.RefNorth, point.RefElevation, point.Inclination, point.Gauge, point.OdometerRaw, point.Measurement, point.GnssMeasurement, point.TrolleyAdapterPosition, point.Trolley, point.TrolleyOrientation, point.TrolleyCalibration, point.Imu, point.ImuCalibration, point.EmbeddedTS, point.IsChordPoint, point.Timestamp);
    }

    /// <summary>
    /// This is the only method that writes the stored values in bulk. A new value on MeasurePoint
    /// must be added here and to every caller's argument list before copies and Init keep it. The
    /// parameters are positional and eight of them are doubles, so swapped arguments still compile.
    /// The order is East, North, Elevation, then the three Ref values, Inclination and Gauge.
    /// </summary>
    private void SetValues(ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp) {
      PointType = pointType;
      Name = name;
      Code = code;
      PointId = pointId;
      East = east;
      North = north;
      Elevation = elevation;
      RefEast = refEast;
      RefNorth = refNorth;
      RefElevation = refElevation;
      Inclination = inclination;
      Gauge = gauge;
      OdometerRaw = odometer;
      Measurement = measurement;
      TrolleyAdapterPosition = adapterPosition;
      Trolley = trolley;
      TrolleyOrientation = trolleyOri;
      TrolleyCalibration = trolleyCalibration;
      Imu = imu;
      ImuCalibration = imuCalibration;
      EmbeddedTS = embeddedTS;
      IsChordPoint = isChordPoint;
      Timestamp = timestamp;
      // GnssMeasurement is the fifteenth parameter but is assigned last. Order has no effect here,
      // because each setter only stores its value.
      GnssMeasurement = gnssMeasurement;
    }

    /// <summary>
    /// Takes every value explicitly rather than from another point; line is not read, and the call
    /// only forwards to SetValues.
    /// </summary>
    public override void Init(MeasureLine line, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp) {
      SetValues(pointType, name, code, pointId, east, north, elevation, refEast, refNorth, refElevation, inclination, gauge, odometer, measurement, gnssMeasurement, adapterPosition, trolley, trolleyOri, trolleyCalibration, imu, imuCalibration, embeddedTS, isChordPoint, timestamp);
    }

    /// <summary>
    /// Behaves like the line overload: job is not read, and all values pass straight to SetValues.
    /// </summary>
    public override void Init(Job job, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp) {
      SetValues(pointType, name, code, pointId, east, north, elevation, refEast, refNorth, refElevation, inclination, gauge, odometer, measurement, gnssMeasurement, adapterPosition, trolley, trolleyOri, trolleyCalibration, imu, imuCalibration, embeddedTS, isChordPoint, timestamp);
    }
  }
}
