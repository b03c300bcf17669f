using System;
using System.Globalization;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Track.Factory;

namespace Brimeto.Rw.Core.Devices.IMU
{
  /// <summary>
  /// Holds one trolley sample as odometer readings, gauge, a position and an orthogonal set of
  /// forward, right and up axes. The current roll, pitch and yaw are derived from those axes, while
  /// the Unmodified angles keep the values fixed at construction.
  /// </summary>
  public class TrolleyIMUDataPoint
  {
    public TrolleyIMUDataPoint(double time, double unmodifiedOdo, double modifiedOdo, double gauge, double roll, double pitch, double yaw)
      : this(time, unmodifiedOdo, modifiedOdo, gauge, roll, pitch, yaw, Point3D.Undefined)
    { }

    /// <summary>
    /// Keeps the given angles as the Unmodified values and builds the axes from them in yaw, pitch,
    /// roll order.
    /// </summary>
    public TrolleyIMUDataPoint(double time, double unmodifiedOdo, double modifiedOdo, double gauge, double roll, double pitch, double yaw, Point3D position)
    {
      timeStamp = time;
      UnmodifiedOdometer = unmodifiedOdo;
      ModifiedOdometer = modifiedOdo;
      UnmodifiedRoll = roll;
      UnmodifiedPitch = pitch;
      UnmodifiedYaw = yaw;
      Gauge = gauge;
      ComputeCoordinateSystem(yaw, pitch, roll, out forward, out right, out up);
      Position = position;
    }
    /// <summary>
    /// Only the clone's axes are passed on, so the copy's Unmodified angles are derived again from
    /// those axes rather than copied from the clone.
    /// </summary>
    public TrolleyIMUDataPoint(TrolleyIMUDataPoint clone, Point3D newPosition)
      : this(clone.TimeStamp, clone.UnmodifiedOdometer, clone.ModifiedOdometer, clone.Gauge,
             clone.Forward, clone.Right, clone.Up, newPosition)
    { }
    public TrolleyIMUDataPoint(double time, double unmodifiedOdo, double modifiedOdo, double gauge,
                               Vector3D forward, Vector3D right, Vector3D up, Point3D position)
    {
      timeStamp = time;
      UnmodifiedOdometer = unmodifiedOdo;
      ModifiedOdometer = modifiedOdo;
      Gauge = gauge;
      Forward = forward;
      Right = right;
      Up = up;
      Position = position;

      // Each pair of axes must have a dot product within 1e-6 of zero, or an ArgumentException is
      // thrown. Unit length is not checked here.
      CheckCoordinateSystemAxes();

      // These must follow the axis assignments, because Roll, Pitch and Yaw read the axis fields.
      UnmodifiedRoll = Roll;
      UnmodifiedPitch = Pitch;
      UnmodifiedYaw = Yaw;
    }

    private readonly double timeStamp;
    public double TimeStamp
    {
      get { return timeStamp; }
    }

    private double unmodifiedOdometer;
    public double UnmodifiedOdometer
    {
      get { return unmodifiedOdometer; }
      internal set { unmodifiedOdometer = value; }
    }

    private double modifiedOdometer;
    public double ModifiedOdometer
    {
      get { return modifiedOdometer; }
      internal set { modifiedOdometer = value; }
    }

    private double gauge;
    public double Gauge
    {
      get { return gauge; }
      internal set { gauge = value; }
    }

    private double unmodifiedRoll;
    public double UnmodifiedRoll
    {
      get { return unmodifiedRoll; }
      private set { unmodifiedRoll = value; }
    }
    private double unmodifiedPitch;
    public double UnmodifiedPitch
    {
      get { return unmodifiedPitch; }
      private set { unmodifiedPitch = value; }
    }
    private double unmodifiedYaw;
    public double UnmodifiedYaw
    {
      get { return unmodifiedYaw; }
      private set { unmodifiedYaw = value; }
    }
    /// <summary>
    /// These are recomputed from the axes on every read, so they follow any later rotation or
    /// update.
    /// </summary>
    public double Roll
    {
      get
      {
        return GetRoll(right, up);
      }
    }
    public double Pitch
    {
      get
      {
        return GetPitch(forward);
      }
    }
    public double Yaw
    {
      get
      {
        return GetYaw(forward);
      }
    }

    Vector3D right;
    public Vector3D Right
    {
      get { return right; }
      internal set { right = value; }
    }

    Vector3D forward;
    public Vector3D Forward
    {
      get { return forward; }
      internal set { forward = value; }
    }

    Vector3D up;
    public Vector3D Up
    {
      get { return up; }
      internal set { up = value; }
    }

    Point3D position;
    public Point3D Position
    {
      get { return position; }
      internal set { position = value;}
    }

    /// <summary>
    /// Replaces all three axes but leaves Position and the Unmodified angles as they were.
    /// </summary>
    internal void UpdateCoordinateSystem(double yaw, double pitch, double roll)
    {
      ComputeCoordinateSystem(yaw, pitch, roll, out forward, out right, out up);
    }

    public void RotateCoordinates(Matrix3D rotation)
    {
      // A reflection, with a determinant of -1, is rejected. Only the determinant is tested,
      // within 1e-6 of 1.
      if (Math.Abs(rotation.Determinant() - 1) > 1.0e-6)
        throw new ArgumentException("TrolleyIMUData.RotateCoordinates: Rotation matrix is not a proper 3D rotation.");
      forward = rotation * forward;
      right = rotation * right;
      up = rotation * up;

      // After a rotation the old position no longer fits the axes, so it is cleared.
      // GetTrackDataPoint throws until Position is set again.
      Position = Point3D.Undefined;
    }

    /// <summary>
    /// Unlike RotateCoordinates, the quaternion is applied without any check.
    /// </summary>
    public void RotateCoordinateSystem(Quaternion quaternion)
    {
      forward = quaternion.Rotate(forward);
      right = quaternion.Rotate(right);
      up = quaternion.Rotate(up);

      Position = Point3D.Undefined;
    }

    public TrackDataPoint GetTrackDataPoint(bool reverse)
    {
      Point3D position = Position;
      if (position.IsUndefined) // if you find this exception then you are trying to convert un-normalized imu data to track data. 
        throw new ArgumentException(ResourceStrings.GetString(64506));
      double gauge = Gauge;
      // The right rail lies half a gauge along Right from the position. For example, position
      // (0,0,0), Right (1,0,0) and gauge 1.435 give (0.7175,0,0).
      Point3D rightRail = position + Right.ScaleToLength(gauge / 2);
      // Roll keeps its sign only when reverse is true and is negated otherwise. Both rail sides
      // are left as Unknown.
      double roll = reverse ? Roll : -Roll;
      return new TrackDataPoint(rightRail.X, rightRail.Y, rightRail.Z, roll, gauge, Side.Unknown, Side.Unknown);
    }

    private void CheckCoordinateSystemAxes()
    {
      double fr = forward.DotProduct(right);
      double fu = forward.DotProduct(up);
      double ru = right.DotProduct(up);
      if ((Math.Abs(fr) > 1.0E-6) || (Math.Abs(fu) > 1.0E-6) || (Math.Abs(ru) > 1.0E-6))
        throw new ArgumentException("TrolleyIMUDataPoint: Coordinate system axes vectors not perpendicular.");
    }


    public override string ToString()
    {
      // Gauge is printed multiplied by 1000, so 1.435 shows as 1435.0. Angles are converted from
      // radians to degrees with three decimals.
      return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:F1} {3:F3} {4:F3} {5:F3}",
                           TimeStamp, ModifiedOdometer, Gauge * 1000, Roll * 180 / Math.PI,
                           Pitch * 180 / Math.PI, Yaw * 180 / Math.PI);
    }

    /// <summary>
    /// computes the forward, right, and up axis based on the orientation
    /// </summary>
    public static void ComputeCoordinateSystem(double yaw, double pitch, double roll,
                                               out Vector3D fw, out Vector3D ri, out Vector3D up)
    {
      // The unrotated frame has right along X, forward along Y and up along Z.
      var ri_o = Vector3D.XAxis;
      var fw_o = Vector3D.YAxis;
      var up_o = Vector3D.ZAxis;

      // Yaw turns right and forward about the global Z axis.
      ri = ri_o.RotateAbout(Vector3D.ZAxis, yaw);
      fw = fw_o.RotateAbout(Vector3D.ZAxis, yaw);
      // we are rotating certain planes in a certain order, so we cannot do this linearly at the moment.
      fw = fw.RotateAbout(ri, pitch);
      // Pitch turns about the already yawed right axis, and roll then turns about the pitched
      // forward axis. Changing this order gives different axes for the same angles.
      up = up_o.RotateAbout(ri, pitch);
      ri = ri.RotateAbout(fw, roll);
      up = up.RotateAbout(fw, roll);

      // Normalize
      ri = ri.Normalize();
      // Normalizing keeps the axes at unit length after the chain of rotations.
      fw = fw.Normalize();
      up = up.Normalize();
    }

    /// <summary>
    /// This method produces a matrix which, when multiplied through a position coordinate will
    /// put it in the device coordinate frame. To make the reverse of the transform to aligned,
    /// as in north x, east y, down z type coordinates, use the transpose. 
    /// </summary>
    public static Matrix3D ComputeRotationMatrix(double yaw, double pitch, double roll)
    {
      // Intrinsic ZXY order applies yaw, then pitch, then roll, as ComputeCoordinateSystem does.
      return Matrix3D.RotateIntrinsic3D(RotationConvention.ZXY, yaw, pitch, roll);
    }

    public static double GetYaw(Vector3D forward)
    {
      // The horizontal angle is negated, so yaw runs in the opposite sense to it.
      return -forward.HorizontalAngle();
    }

    public static double GetPitch(Vector3D forward)
    {
      return forward.VerticalAngle();
    }

    public static double GetRoll(Vector3D right, Vector3D up)
    {
      // For a level frame, right (1,0,0) and up (0,0,1), this is atan2(0, 1) = 0. Tilting right
      // downward makes -right.Z positive, so roll becomes positive.
      return Math.Atan2(-right.Z, up.Z);
    }
  }
}
