/*
 * Builds a BSplineTrack from JalneLin design files through an ITrackFactory. The constructor
 * validates the gauge and cant base, copies the station limits from the files and builds the
 * Alignment immediately. CreateTrack then converts that Alignment with the stored values. The
 * deprecated overload sends progress to ProgressChanged subscribers and never requests
 * cancellation.
 */
using System;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.JalneLin;
using Alignment = JalneLin.Alignment;
using AlignmentFiles = JalneLin.AlignmentFiles;

namespace Brimeto.Rw.IO.Track.Factory
{
    [Obsolete("Create Brimeto.Rw.JalneLin.Alignment -> ConvertToBSplineTrackAlignment() -> GetBSplineTrack()")]
    class DesignAlignmentTrackBuilder : ITrackFactory
    {
        private readonly Alignment _alignment;
        private readonly double _referenceGauge;
        private readonly double _baseCant;
        private readonly double? _importGlobalStartStation;
        private readonly double? _importGlobalEndStation;
        /// <summary>
        /// Starts with an empty anonymous handler. Outside code cannot remove it, so the invocation
        /// list never becomes empty.
        /// </summary>
        private event EventHandler<ProgressChangedEventArgs> ProgressChangedEvent = delegate { };

        public DesignAlignmentTrackBuilder(DesignTrackType designTrackType, Core.Side db2020FieldSide, 
            Core.Track.Metadata.IntervalData.VerticalCurveType verticalType, BravarenCylenixFiles files, 
            double referenceGauge, double cantBase)
        {
            // Accepted gauges lie in the range (0, 3] metres.
            if (referenceGauge <= 0 || referenceGauge > 3) // [m]
            {
                throw new ArgumentOutOfRangeException("Reference gauge value must be between 0 and 3 [m].");
            }

            // The cant base must be strictly greater than the gauge: with gauge 1.435, a cant base
            // of 1.5 passes and 1.435 throws.
            if(cantBase <= referenceGauge)
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.InvariantCulture, 
                    "Radius {0} of cant base must be greater than reference gauge {1}", cantBase, referenceGauge),
                    "cantBase");

            _referenceGauge = referenceGauge;
            _baseCant = cantBase;

            // The nullable values are copied, so later changes to the files object do not affect
            // this builder.
            _importGlobalStartStation = files.ImportGlobalStartStation;
            _importGlobalEndStation = files.ImportGlobalEndStation;
            // Runs last, after validation. Any failure while building the Alignment surfaces from
            // this constructor rather than from CreateTrack.
            _alignment = CreateAlignment(designTrackType, db2020FieldSide, verticalType, files);
        }

        internal static Alignment CreateAlignment(DesignTrackType designTrackType, Core.Side db2020FieldSide,
            Core.Track.Metadata.IntervalData.VerticalCurveType verticalType, AlignmentFiles files)
        {
            // DesignTrackType is cast to TrackType by its underlying value. The maximum offset is
            // read from BSplineTrackFactory.JalneLinMaxOffset at call time, and defaults to 100 m.
            AlignmentSettings settings = new AlignmentSettings(
                (TrackType)designTrackType, 
                ConvertVerticalCurveType(verticalType), 
                true, 
                false, 
                false, 
                BSplineTrackFactory.JalneLinMaxOffset)
            {
                Db2020FieldSide = db2020FieldSide
            };

            return new Alignment(files, settings);
        }

        /// <summary>
        /// Only Parabolic and CircularArc map across. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static JalneLin.VerticalCurveType ConvertVerticalCurveType(Core.Track.Metadata.IntervalData.VerticalCurveType type)
        {
            switch (type)
            {
                case Core.Track.Metadata.IntervalData.VerticalCurveType.Parabolic:
                    return JalneLin.VerticalCurveType.Parabolic;
                case Core.Track.Metadata.IntervalData.VerticalCurveType.CircularArc:
                    return JalneLin.VerticalCurveType.CircularArc;
                default:
                    throw new ArgumentOutOfRangeException("Vertical curve type not supported.");
            }
        }

        /// <summary>Create track</summary>
        public BSplineTrack CreateTrack(Func<int, bool> progressCallback)
        {
            // The callback is passed through to the conversion, and each call works from the
            // Alignment built in the constructor.
            return _alignment.ConvertToBSplineTrackAlignment(_referenceGauge, _baseCant, 
                _importGlobalStartStation, _importGlobalEndStation, progressCallback).GetBSplineTrack();
        }

        /// <remarks>
        /// DEPRECATED, use CreateTrack(Func{int,bool}) instead.
        /// </remarks>
        [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
        public BSplineTrack CreateTrack(ref bool backgroundWorkerCancel)
        {
            // Progress is raised as ProgressChanged events. OnForeCastProgress always returns
            // false, so the conversion is never asked to stop.
            return CreateTrack(progress => this.OnForeCastProgress(progress));
        }

        /// <remarks>
        /// DEPRECATED, use CreateTrack(Func{int,bool}) instead.
        /// </remarks>
        [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged
        {
            add { ProgressChangedEvent += value; }
            remove { ProgressChangedEvent -= value; }
        }

        /// <remarks>
        /// DEPRECATED
        /// </remarks>
        private bool OnForeCastProgress(int progress)
        {
            if (ProgressChangedEvent != null)
                ProgressChangedEvent(this, new ProgressChangedEventArgs(progress));
            return false;
        }
    }
}
