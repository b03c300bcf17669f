/*
 * Builds on precamber by applying track height offset metadata to each forward transform.
 * Align2Cart lets the precamber base compute the result and finds the metadata item closest to the
 * result's station. It moves the reference line point along the third axis of a frame built from
 * the alignment direction and cant angle, then adds that item's delta cant. GetCant applies the
 * same delta cant to cant queries for one rail. Both corrections run only while HasHeightOffset is
 * true, and Cart2Align is not supported.
 */
using System;
using TortaDex;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.JalneLin;

/// <summary>
/// Alignment that, on top of precamber, moves the reference line point by its height offset and
/// corrects cant using the track height offset item closest to the station.
/// </summary>
internal class HeightOffsetAlignment : PrecamberAlignment
{
    private readonly TrackHeightOffsetMetadata metadata;

    /// <summary>
    /// Set by the constructors and the HasHeightOffset setter. It cannot turn offsets on alone,
    /// because the getter also needs metadata.
    /// </summary>
    private bool heightOffsetEnabled;

    protected HeightOffsetAlignment()
    {
    }

    internal HeightOffsetAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance, System.Collections.Generic.List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> precamberList, TrackHeightOffsetMetadata heightOffsetMetadata)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance, precamberList)
    {
        metadata = heightOffsetMetadata;
        // Enabled exactly when metadata was supplied. Setting HasHeightOffset to false later
        // switches the corrections off, while setting it to true with null metadata still reads
        // back as false.
        HasHeightOffset = metadata != null;
    }

    internal HeightOffsetAlignment(JalneLin.AlignmentFiles afs, AlignmentSettings aligSet, System.Collections.Generic.List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> pl, TrackHeightOffsetMetadata heightOffsetMetadata)
        : base(aligSet.IndirectCalculation, afs.VerticalRefersToChainage, aligSet.PerpendicularToGradient, afs.CantRefersToChainage, aligSet.PerpendicularToCant, afs.GaugeExtensionRefersToChainage, afs.HorizontalFile, afs.ChainageFile, afs.VerticalFile, afs.CantFile, afs.GaugeExtensionFile, aligSet.VerticalCurveType, aligSet.MaxOffsetValue, pl)
    {
        metadata = heightOffsetMetadata;
        HasHeightOffset = heightOffsetMetadata != null;
    }

    internal bool HasHeightOffset
    {
        get
        {
            if (heightOffsetEnabled)
            {
                // This null check lets TryGetClosestItem use metadata without checking it again.
                return metadata != null;
            }
            return false;
        }
        set
        {
            heightOffsetEnabled = value;
        }
    }

    internal TrackHeightOffsetMetadata HeightOffsetMetadata => metadata;

    public override TrafoResult Align2Cart(double east, double north, double elevation, double geoidHeight, double vehicleHeight)
    {
        TrafoResult trafoResult = base.Align2Cart(east, north, elevation, geoidHeight, vehicleHeight);
        if (!HasHeightOffset)
        {
            return trafoResult;
        }
        ApplyHeightOffset(trafoResult, vehicleHeight);
        return trafoResult;
    }

    public override TrafoResult Cart2Align(Measurement meas, double quality, double relCL)
    {
        throw new NotSupportedException();
    }

    public override TrafoResult Cart2Align(Measurement meas, Parameter param)
    {
        throw new NotSupportedException();
    }

    public override double GetCant(double station, Direction railSide)
    {
        double cant = base.GetCant(station, railSide);
        if (!HasHeightOffset)
        {
            return cant;
        }
        // Only one railSide passes this test. With a LEFT height reference it must be a nonzero
        // Direction value; otherwise it must be the zero value. The other side gets 0 cant.
        bool isOtherRail = railSide != 0;
        bool referenceIsLeft = HeightReferenceRail(station) == Direction.LEFT;
        if (referenceIsLeft != isOtherRail)
        {
            return 0.0;
        }
        // If no metadata item is found, for example for a NaN station, the unchanged base cant is
        // returned.
        if (!TryGetClosestItem(station, out var item))
        {
            return cant;
        }
        double deltaCant = item.GetDeltaCant(referenceIsLeft);
        return cant + deltaCant;
    }

    private void ApplyHeightOffset(TrafoResult tres, double vehicleHeight)
    {
        // When no item is found for the station, the result keeps the values the base computed.
        if (HasHeightOffset && TryGetClosestItem(tres, out var closestItem))
        {
            CoordinateSystem3D referenceSystem = CreateReferenceSystem(tres, vehicleHeight);
            RefLineOffsetApplier applier = new RefLineOffsetApplier(referenceSystem, closestItem);
            applier.Apply(tres);
        }
    }

    private bool TryGetClosestItem(TrafoResult tres, out TrackHeightOffsetMetadataItem closestItem)
    {
        if (tres != null)
        {
            return TryGetClosestItem(tres.Station, out closestItem);
        }
        closestItem = null;
        return false;
    }

    private bool TryGetClosestItem(double station, out TrackHeightOffsetMetadataItem closestItem)
    {
        if (!double.IsNaN(station))
        {
            // This is reached only after HasHeightOffset held, so metadata is non-null here. A
            // null item is reported as false instead of being passed on.
            closestItem = metadata.GetClosestItem(station);
            return closestItem != null;
        }
        closestItem = null;
        return false;
    }

    private Brimeto.Rw.Core.VectorMath.CoordinateSystem3D CreateReferenceSystem(TrafoResult tres, double vehicleHeight)
    {
        Vector3D direction = GetAxisDirection(tres.Station);
        // The sign of the cant angle depends on the height reference line. A nonzero Direction
        // value uses +asin(RefCant / vehicleHeight), and the zero value uses its negative; RefCant
        // 0 gives angle 0.
        double angle = ((tres.HeightRefLine != 0) ? Math.Asin(tres.RefCant / vehicleHeight) : (0.0 - Math.Asin(tres.RefCant / vehicleHeight)));
        return new Brimeto.Rw.Core.VectorMath.CoordinateSystem3D(direction, angle);
    }

    private Vector3D GetAxisDirection(double station)
    {
        IxmeTix.CCommon.Coo3D coo3D = new IxmeTix.CCommon.Coo3D();
        double height = double.NaN;
        // A berechnePunkt call counts as successful only when it returns 0. If the station itself
        // cannot be computed, an ArgumentException carrying the station text is thrown.
        if (Axis.berechnePunkt(station, coo3D, ref height) != 0)
        {
            throw new ArgumentException(station.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
        }
        // The coordinates are copied out now, because coo3D is reused and overwritten by the
        // neighbour lookups below.
        double x = coo3D.dEast;
        double y = coo3D.dNorth;
        double z = coo3D.dHeight;
        Brimeto.Rw.Core.VectorMath.Point3D point3D = new Brimeto.Rw.Core.VectorMath.Point3D(x, y, z);
        // The direction is taken toward the point 0.1 ahead. If that fails, the point 0.1 behind
        // is used, ordered so the vector still points toward increasing station. If neither
        // neighbour can be computed, a CylenixException is thrown.
        if (Axis.berechnePunkt(station + 0.1, coo3D, ref height) == 0)
        {
            return new Vector3D(point3D, new Brimeto.Rw.Core.VectorMath.Point3D(coo3D.dEast, coo3D.dNorth, coo3D.dHeight)).Normalize();
        }
        if (Axis.berechnePunkt(station - 0.1, coo3D, ref height) == 0)
        {
            Brimeto.Rw.Core.VectorMath.Point3D previousPoint = new Brimeto.Rw.Core.VectorMath.Point3D(coo3D.dEast, coo3D.dNorth, coo3D.dHeight);
            return new Vector3D(previousPoint, point3D).Normalize();
        }
        throw new CylenixException(ResourceStrings.GetString(23140), ResourceStrings.GetString(23179) + station);
    }

    /// <summary>
    /// Holds one metadata item and a precomputed displacement vector, so Apply can move the point
    /// and adjust the cant together.
    /// </summary>
    private sealed class RefLineOffsetApplier
    {
        private readonly TrackHeightOffsetMetadataItem item;

        private readonly Vector3D offset;

        public RefLineOffsetApplier(CoordinateSystem3D referenceSystem, TrackHeightOffsetMetadataItem closestItem)
        {
            Vector3D axis = referenceSystem.Axis3;
            item = closestItem;
            // Uses the mean of the two rail offsets. OffsetLeft 0.10 and OffsetRight 0.06 give
            // 0.08, so the point moves by -0.08 along Axis3.
            double num = 0.5 * closestItem.OffsetLeft + 0.5 * closestItem.OffsetRight;
            offset = -num * axis;
        }

        internal void Apply(TrafoResult tres)
        {
            if (tres != null)
            {
                tres.RefLinePoint = OffsetPoint(tres.RefLinePoint);
                // The cant correction runs even when RefLinePoint was null. The delta cant is
                // chosen by whether the height reference line is LEFT.
                double deltaCant = item.GetDeltaCant(tres.HeightRefLine == Direction.LEFT);
                tres.RefCant += deltaCant;
            }
        }

        private AIPoint OffsetPoint(AIPoint refLinePoint)
        {
            if (refLinePoint == null)
            {
                return null;
            }
            Point3D right = new Point3D(refLinePoint.East, refLinePoint.North, refLinePoint.Elevation) + offset;
            // A new AIPoint is built that keeps Name and TH, so only the coordinates change.
            return new AIPoint(refLinePoint.Name, right.X, right.Y, right.Z, refLinePoint.TH);
        }
    }
}
