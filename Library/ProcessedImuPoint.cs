using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Measurements;

/// <summary>
/// Immutable class containing information about a related point from measurement list,
/// and matching <see cref="TrolleyIMUDataPoint"/> measurements interpolated from IMU-data.
/// <para>
/// NOTE: This class is immutable, w/ the exception of the <see cref="TrolleyIMUDataPoint"/> for point.
/// <see cref="TrolleyIMUDataPoint"/> instance can be modified if needed (e.g. w/ track center filtering), 
/// in which case it's flag, <see cref="IsOpen"/> may be set <c>false</c>.
/// </para>
/// </summary>
/// <seealso cref="IMUPointInfo"/>
/// <seealso cref="TrolleyIMUDataPoint"/>
internal sealed class ProcessedImuPoint
{
    // Point info from the measurement line.
    private readonly IMUPointInfo _pointInfo;

    /// <summary>
    /// Starts from the in-range test at creation. It can later be cleared when an applied point's
    /// odometer drifts too far.
    /// </summary>
    private bool _isOpen;
    // True is this related point is a measurement section start, stop or gnss point
    private readonly bool _isEndpoint;
    // True is this related point is a measurement session pause start or end
    private readonly bool _isPause;
    // True is this related point is a 'gap start' or 'gap stop'.
    private readonly bool _isMeasured;
    private double _gauge;
    /// <summary>
    /// Kept unchanged as the reference for the odometer drift check and for ToString.
    /// </summary>
    private readonly TrolleyIMUDataPoint _originalTrolleyPoint;
    private TrolleyIMUDataPoint _currentTrolleyPoint;

    /// <summary>
    /// Interpolates <see cref="ProcessedImuPoint"/> instances basing on <see cref="IMUPointInfo"/> and data points from IMU-channel stream.
    /// <para>
    /// NOTE: This method tries to interpolate measurements for all <see cref="IMUPointInfo"/> instances in <paramref name="lines"/>
    /// </para>
    /// </summary>
    /// <param name="lines">List of measurement lines.</param>
    /// <param name="points">List of IMU measurements.</param>
    /// <exception cref="ArgumentException">If first, or last point in a <see cref="IMUMeasurementLineInfo"/> object is missing.</exception>
    /// <returns>Enumerable instance with of <see cref="ProcessedImuPoint"/> objects</returns>

    internal static IEnumerable<ProcessedImuPoint> FromMeasurementLines(IList<IMUMeasurementLineInfo> lines, List<TrolleyIMUDataPoint> points)
    {
        // Parallel lists with one entry per line point, in line order. The resampled array below
        // is indexed the same way.
        var pointInfos = new List<IMUPointInfo>();
        var openFlags = new List<bool>();
        foreach (var line in lines)
        {
            var linePoints = line?.Points;
            // Every line needs at least a start and an end point.
            if (linePoints == null || linePoints.Count < 2) throw new ArgumentException(ResourceStrings.GetString(1827));
            var first = linePoints[0];
            var last = linePoints[linePoints.Count - 1];
            if (first.Type != MeasurementPointType.StartPoint)
                throw new ArgumentException(ResourceStrings.GetString(1878) + first.Type.ToString());
            // A line may also end on a StartPoint, i.e. where the next section begins.
            if (last.Type != MeasurementPointType.StopPoint && last.Type != MeasurementPointType.StartPoint)
                throw new ArgumentException(ResourceStrings.GetString(1912) + last.Type.ToString());
            // Multiplying by the sign makes "within the line" a single less-or-equal test in
            // either travel direction. When the first and last raw odometer are equal, the sign is
            // 0, so every point counts as in range.
            var direction = Math.Sign(last.OdometerRaw - first.OdometerRaw);
            var endPosition = direction * last.OdometerRaw;
            foreach (var point in linePoints)
            {
                var position = direction * point.OdometerRaw;
                var isPause = point.Type == MeasurementPointType.MeasurementPauseStart
                              || point.Type == MeasurementPointType.MeasurementPauseEnd
                              || point.Type == MeasurementPointType.IMSScanStart
                              || point.Type == MeasurementPointType.IMSScanStop;
                // Undefined points are never in range. Pause and scan markers are kept open even
                // past the end position.
                var isInRange = position <= endPosition && point.Type != MeasurementPointType.Undefined;
                pointInfos.Add(point);
                openFlags.Add(isInRange | isPause);
            }
        }
        var count = pointInfos.Count;
        // One resampled point per timestamp, in seconds, with a 0.1 setting. The count must match
        // pointInfos, or the indexing below fails.
        var resampled = ImuProcessingResult.ResampleByOdometer(points, pointInfos.Select(p => p.TimestampMs / 1000d), 0.1).ToArray();
        for (int i = 0; i < count; ++i)
        {
            yield return new ProcessedImuPoint(pointInfos[i], resampled[i], openFlags[i]);
        }
    }

    internal static void ApplyTrolleyPoints(ProcessedImuPoint[] imuPoints, TrolleyIMUDataPoint[] trolleyPoints)
    {
        if (imuPoints == null) throw new ArgumentNullException(ResourceStrings.GetString(1999));
        if (trolleyPoints == null) throw new ArgumentNullException(ResourceStrings.GetString(1999));
        // The arrays are paired by index, so their lengths must match.
        if (imuPoints.Length != trolleyPoints.Length) throw new ArgumentException(trolleyPoints.Length.ToString(), ResourceStrings.GetString(2002));
        for (int i = 0; i < imuPoints.Length; ++i)
        {
            imuPoints[i].ApplyTrolleyPoint(trolleyPoints[i]);
        }
    }

    /// <summary>
    /// Creates <see cref="ProcessedImuPoint"/>.
    /// </summary>
    /// <param name="pointInfo">Geometric information block, extracted from a MID, MEST, or MIDD line.</param>
    /// <param name="trolleyPoint">IMU measurement for this geometric information.</param>
    /// <param name="isOpen">Initial value of <see cref="IsOpen"/></param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private ProcessedImuPoint(IMUPointInfo pointInfo, TrolleyIMUDataPoint trolleyPoint, bool isOpen)
    {
        _pointInfo = pointInfo ?? throw new ArgumentNullException(ResourceStrings.GetString(2018));
        _originalTrolleyPoint = trolleyPoint ?? throw new ArgumentNullException(ResourceStrings.GetString(2024));
        // Gauge is copied so it can later follow an updated point without changing the original.
        Gauge = trolleyPoint.Gauge;
        IsOpen = isOpen;
        switch (pointInfo.Type)
        {
            case MeasurementPointType.StartPoint:
            case MeasurementPointType.StopPoint:
            case MeasurementPointType.GNSSPoint:
                _isEndpoint = true;
                break;
            case MeasurementPointType.MeasurementPauseStart:
            case MeasurementPointType.MeasurementPauseEnd:
                _isPause = true;
                break;
            case MeasurementPointType.Undefined:
            case MeasurementPointType.TopoPoint:
            case MeasurementPointType.TrackPoint:
            case MeasurementPointType.RailSwitchStart:
            case MeasurementPointType.RailSwitchEnd:
                break;
            case MeasurementPointType.MeasurementGapStart:
            case MeasurementPointType.MeasurementGapStop:
                _isMeasured = true;
                break;
        }
        // The matched sample must lie within 0.1 s of the point's own time. A gap of 0.12 s, for
        // example, throws.
        var d = TimestampSeconds - trolleyPoint.TimeStamp;
        if (Math.Abs(d) <= 0.1) return;
        throw new ArgumentOutOfRangeException($"{d.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)}");
    }

    /// <summary>
    /// Interpolated measurement point.
    /// </summary>
    public bool IsOpen
    {
        get => _isOpen;
        internal set => _isOpen = value;
    }


    /// <summary>
    /// Is this point of type <see cref="MeasurementPointType.StartPoint"/>, <see cref="MeasurementPointType.StopPoint"/>, <see cref="MeasurementPointType.GNSSPoint"/>
    /// </summary>
    public bool IsEndpoint => _isEndpoint;

    /// <summary>
    ///  Is this point of type <see cref="MeasurementPointType.MeasurementPauseStart"/>, <see cref="MeasurementPointType.MeasurementPauseEnd"/>
    /// </summary>
    public bool IsPause => _isPause;

    /// <summary>
    /// Is this <see cref="TrolleyIMUDataPoint"/> mutable, or does it have non-fixed value to begin with.
    /// </summary>
    public bool IsMeasured => _isMeasured;

    /// <summary>
    /// Type of separating message used to delimit IMU-measurement.
    /// May be <see cref="MeasurementPointType.Undefined"/>.
    /// </summary>
    public MeasurementPointType PointType => _pointInfo.Type;

    /// <summary>
    /// Name of the point in a measurement. May be empty
    /// </summary>
    public string PointNumber => _pointInfo.PointNo;

    /// <summary>
    /// Code of the point in the measurement. May be empty
    /// </summary>
    public string PointCode => _pointInfo.Code;

    /// <summary>
    /// ms since microepoch
    /// </summary>
    public int TimestampMillis => _pointInfo.TimestampMs;

    /// <summary>
    /// ms (Source message->TimestampMs) / 1000
    /// </summary>
    public double TimestampSeconds => _pointInfo.TimestampMs / 1000d;

    /// <summary>
    /// Cant
    /// </summary>
    public double Inclination => _pointInfo.Inclination;

    /// <summary>
    /// Gauge
    /// </summary>
    public double Gauge
    {
        get => _gauge;
        private set => _gauge = value;
    }



    /// <summary>
    /// Original measurement, later called "Left"
    /// </summary>
    public TrolleyIMUDataPoint OriginalTrolleyPoint => _originalTrolleyPoint;

    /// <summary>
    /// Visually filtered measurement, later called "Right"
    /// </summary>
    public TrolleyIMUDataPoint CurrentTrolleyPoint
    {
        get => _currentTrolleyPoint;
        private set => _currentTrolleyPoint = value;
    }

    /// <summary>
    /// Sets <see cref="CurrentTrolleyPoint"/> and <see cref="Gauge"/> from <paramref name="trolleyPoint"/>.
    /// </summary>
    /// <param name="trolleyPoint">New measurement.</param>
    internal void UpdateTrolleyPoint(TrolleyIMUDataPoint trolleyPoint)
    {
        // Only gap start and stop points may take a replacement reading.
        if (!IsMeasured) throw new InvalidOperationException();
        CurrentTrolleyPoint = trolleyPoint ?? throw new ArgumentNullException(ResourceStrings.GetString(2041));
        Gauge = trolleyPoint.Gauge;
    }

    /// <summary>
    /// Sets <see cref="CurrentTrolleyPoint"/> to <paramref name="trolleyPoint"/>.
    /// When its odometer differs too much from <see cref="OriginalTrolleyPoint"/>, the field <see cref="IsOpen"/> is set to false.
    /// </summary>
    /// <param name="trolleyPoint"></param>
    private void ApplyTrolleyPoint(TrolleyIMUDataPoint trolleyPoint)
    {
        // NOTE: If measurement is supposed to be an "interpolated" point, but measurements are not available
        // it is often due to IMU-channel sync issues <-> MID/MEST/MIDD-channel sync issues.
        if (trolleyPoint == null && IsOpen) throw new ArgumentNullException(ResourceStrings.GetString(2044));
        // Null is allowed only for points that are not open, and it clears the current reading.
        CurrentTrolleyPoint = trolleyPoint;
        if (trolleyPoint != null)
        {
            Gauge = trolleyPoint.Gauge;
        }
        // Gap points skip the drift check, since their reading is expected to differ.
        if (trolleyPoint == null || IsMeasured) return;
        if (IsOpen)
        {
            // A shift of more than 0.25 in unmodified odometer closes the point. For example,
            // 10.00 and 10.30 differ by 0.30, which closes it.
            if (Math.Abs(OriginalTrolleyPoint.UnmodifiedOdometer - trolleyPoint.UnmodifiedOdometer) > 0.25)
            {
                IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Creates a helper class <see cref="MeasuredImuPoint"/> that contains all the information needed for the estimation line when parsing MID, MES and MIDD messages. 
    /// </summary>
    /// <returns><see cref="MeasuredImuPoint"/> instance that contains all the information needed for the estimation line</returns>
    public MeasuredImuPoint ToMeasuredImuPoint()
    {
        TrolleyIMUDataPoint trolleyPoint = CurrentTrolleyPoint ?? throw new InvalidOperationException();
        // An empty point number is replaced by a new GUID, so each MeasuredImuPoint has a
        // non-empty name.
        var pointNumber = string.IsNullOrEmpty(_pointInfo.PointNo) ? Guid.NewGuid().ToString() : _pointInfo.PointNo;

        return new MeasuredImuPoint(_pointInfo.Type, pointNumber, _pointInfo.TimestampMs, _pointInfo.OdometerRaw, trolleyPoint, _pointInfo.Code, _pointInfo.HeightReference, _pointInfo.PositionReference);
    }

    /// <summary>
    /// Gets the origin point and code of this measurement.
    /// </summary>
    /// <returns>Original <see cref="IMUPointInfo"/></returns>
    public IMUPointInfo GetPointInfo()
    {
        return _pointInfo;
    }


    /// <summary>
    ///  Returns a string that represens current <see cref="ProcessedImuPoint"/> object
    /// </summary>
    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        if (!IsOpen)
        {
            builder.Append('!');
            builder.Append(' ');
        }
        builder.Append(PointNumber);
        builder.Append(' ');
        builder.Append(PointType);
        builder.Append(' ');
        builder.Append(TimestampMillis);
        builder.Append('m');
        builder.Append('s');
        builder.Append(' ');
        var nfi = System.Globalization.NumberFormatInfo.InvariantInfo;
        var unmodifiedOdometer = OriginalTrolleyPoint.UnmodifiedOdometer;
        // Both values are shown as "modified/unmodified" only when the current reading differs
        // from the original.
        var modifiedOdometer = CurrentTrolleyPoint?.UnmodifiedOdometer ?? unmodifiedOdometer;
        if (!modifiedOdometer.Equals(unmodifiedOdometer))
            builder.AppendFormat(nfi, "{0}/", modifiedOdometer);
        builder.AppendFormat(nfi, ResourceStrings.GetString(1819), unmodifiedOdometer);
        return builder.ToString();
    }
}
