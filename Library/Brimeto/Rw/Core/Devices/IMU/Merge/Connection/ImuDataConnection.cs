using System;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.Devices.IMU.Merge.Connection
{
  /// <summary>
  /// A data class containing information about on how to join two data segments, including the lateral offset.
  /// </summary>
  public class ImuDataConnection
  {
    private readonly string _pointNumber1;
    private readonly string _pointNumber2;
    private readonly bool _line1IsReversed;
    private readonly bool _line2IsReversed;
    private readonly bool _isOverlap;
    private readonly CoordinateOffset3D _offset;
    private readonly double _directionDotProduct;
    private ImuDataConnectionQuality _quality;

    /// <summary>
    /// Creates a connection for an overlap.
    /// </summary>
    /// <param name="pointNumber1">Point# on the preceeding data segment.</param>
    /// <param name="line1IsReversed">True if the first data segment is reversed.</param>
    /// <param name="pointNumber2">Point# on the following data segment.</param>
    /// <param name="line2IsReversed">True if the second data segment is reversed.</param>
    /// <param name="refLateralOffsetLocalToCenter">Lateral offset, 0 or positive.</param>
    /// <param name="offsetAsCenterPlanes">Offset between both data segments, with a station of zero.</param>
    /// <param name="directionDotProduct">Dot product of both directions.</param>
    /// <param name="settings">The settings.</param>
    internal static ImuDataConnection CreateOverlap(string pointNumber1, bool line1IsReversed, string pointNumber2, bool line2IsReversed, double refLateralOffsetLocalToCenter,
      CoordinateOffset3D offsetAsCenterPlanes, double directionDotProduct, ImuMergeSettings settings)
    {
      // A negative lateral offset is rejected because its sign is set below, where it is always
      // stored as negative.
      if (refLateralOffsetLocalToCenter < 0)
        throw new ArgumentOutOfRangeException("imuOverlapLateral", "Distance should be 0 or positive, " + refLateralOffsetLocalToCenter.ToString());
      // The offset must lie in a plane with a station of zero; a tolerance of 0.005 absorbs
      // rounding.
      if (Math.Abs(offsetAsCenterPlanes.Station) > 0.005)
        throw new ArgumentException("Offset station is non-zero" + offsetAsCenterPlanes.Station.ToString());
      // Components are rearranged: the input lateral becomes the station, the negated reference
      // offset becomes the lateral, and the height is kept.
      var offsetAsIMUDatums = new CoordinateOffset3D(offsetAsCenterPlanes.Lateral, -refLateralOffsetLocalToCenter, offsetAsCenterPlanes.Height);
      var t = new ImuDataConnection(pointNumber1, line1IsReversed, pointNumber2, line2IsReversed, offsetAsIMUDatums, directionDotProduct, true);
      // Quality needs the finished connection, so it is set after construction through the
      // internal setter.
      t.Quality = settings.GetConnectionQuality(t);
      return t;
    }

    /// <summary>
    /// Creates a connection for a discontinuity; the offset is stored unchanged and IsOverlap is
    /// false.
    /// </summary>
    internal static ImuDataConnection CreateConnection(string pointNumber1, bool line1IsReversed, string pointNumber2, bool line2IsReversed,
      CoordinateOffset3D offset, double directionDotProduct, ImuMergeSettings settings)
    {
      var t = new ImuDataConnection(pointNumber1, line1IsReversed, pointNumber2, line2IsReversed,
        offset, directionDotProduct, false);
      t.Quality = settings.GetConnectionQuality(t);
      return t;
    }

    private ImuDataConnection(string pointNumber1, bool line1IsReversed, string pointNumber2, bool line2IsReversed, 
      CoordinateOffset3D offset, double directionDotProduct, bool isOverlap)
    {
      _pointNumber1 = pointNumber1;
      _line1IsReversed = line1IsReversed;
      _pointNumber2 = pointNumber2;
      _line2IsReversed = line2IsReversed;
      _isOverlap = isOverlap;
      _offset = offset;
      _directionDotProduct = directionDotProduct;
    }

    /// <summary>
    /// Point# of the preceeding data segment.
    /// </summary>
    public string PointNumber1
    {
      get { return _pointNumber1; }
    }

    /// <summary>
    /// Point# of the following data segment.
    /// </summary>
    public string PointNumber2
    {
      get { return _pointNumber2; }
    }

    /// <summary>
    /// True if the first data segment is reversed.
    /// </summary>
    public bool Line1IsReversed
    {
      get { return _line1IsReversed; }
    }
    public bool Line2IsReversed
    {
      get { return _line2IsReversed; }
    }

    /// <summary>
    /// Is this connection in an overlap, versus a discontinuity?
    /// </summary>
    public bool IsOverlap 
    {
      get { return _isOverlap; }
    }

    /// <summary>
    /// The offset between both data segments.
    /// </summary>
    public CoordinateOffset3D Offset
    {
      get { return _offset; }
    }

    /// <summary>
    /// Dot product of both localized directions. Should be close to 1.
    /// </summary>
    public double DirectionDotProduct
    {
      get { return _directionDotProduct; }
    }

    /// <summary>
    /// Inverse cosine of the DirectionDotProduct, so in 0...Pi.
    /// </summary>
    public double DirectionAngle
    {
      // Acos returns NaN if the dot product leaves -1...1, so an unnormalised product gives a NaN
      // angle.
      get { return Math.Acos(DirectionDotProduct); }
    }

    /// <summary>
    /// Result of the quality classification of this connection.
    /// </summary>
    public ImuDataConnectionQuality Quality
    {
      get { return _quality; }
      internal set { _quality = value; }
    }

    /// <summary>
    /// True if the quality of this connection is valid.
    /// </summary>
    public bool IsValid
    {
      get { return Quality == ImuDataConnectionQuality.Valid; }
    }

    /// <summary>
    /// Quality, offset, direction angle in degrees and both point numbers.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Converts radians to degrees for display, so a DirectionAngle of 0.01 shows as 0.57.
      var dirAngleDeg = DirectionAngle * 180 / Math.PI;
      // Invariant formatting keeps the decimal separator fixed regardless of culture.
      return String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, 
        IsOverlap ? "{0} offset {1} avg2ref angle {2:N2} from {3} to {4}" : "{0}discontinuity {1}  avg2ref angle {2:N2} from {3} to {4}",
        Quality, Offset, dirAngleDeg, PointNumber1, PointNumber2);
    }
  };
}
