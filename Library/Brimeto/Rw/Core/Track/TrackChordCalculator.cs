/*
 * Computes chord versines on a B-spline track. A point is projected onto the track, and a chord is
 * fitted around that projection with set backward and forward lengths; the chord then reports
 * horizontal and vertical versines. Both lengths are fixed at construction, and FindChord adjusts
 * the two end stations until the measured partial lengths match them. A sampler function chosen
 * from the chord position decides which point of each track cross-section is used for the
 * projected point and for both ends: a rail head, an inner edge, the centre or a virtual axis.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track
{
    public class TrackChordCalculator
    {
        public const int MaxIterations = 100;

        /// <summary>
        /// Tolerance in meters that both partial chord lengths must reach before FindChord accepts
        /// a chord.
        /// </summary>
        public const double ChordLengthPrecision = 0.0004; // 0.4 mm

        private readonly BSplineTrack _track;

        private readonly double _chordLengthFwd;

        private readonly double _chordLengthBwd;

        private readonly bool _perpendicularToCant;

        /// <summary>
        /// Symmetric chord: the total length is split equally between the two sides. The lower
        /// bound of 0.002 keeps each half above the 0.001 minimum that the asymmetric constructor
        /// enforces, and NaN and infinity are rejected too.
        /// </summary>
        public TrackChordCalculator(BSplineTrack track, double chordLength, bool perpendicularToCant)
        {
            if (double.IsNaN(chordLength) || double.IsInfinity(chordLength) || chordLength <= 0.002)
                throw new ArgumentOutOfRangeException(nameof(chordLength), "Chord length must be positive but was " + chordLength);

            _track = track ?? throw new ArgumentNullException();
            _chordLengthFwd = chordLength / 2;
            _chordLengthBwd = chordLength / 2;
            _perpendicularToCant = perpendicularToCant;
        }

        /// <summary>
        /// Asymmetric chord with separate backward and forward lengths; each must be finite and
        /// above 0.001.
        /// </summary>
        public TrackChordCalculator(BSplineTrack track, double chordLengthFwd, double chordLengthBwd, bool perpendicularToCant)
        {
            if (double.IsNaN(chordLengthFwd) || double.IsInfinity(chordLengthFwd) || chordLengthFwd <= 0.001)
                throw new ArgumentOutOfRangeException(nameof(chordLengthFwd), "Chord length (forward) must be positive but was " + chordLengthFwd);

            if (double.IsNaN(chordLengthBwd) || double.IsInfinity(chordLengthBwd) || chordLengthBwd <= 0.001)
                throw new ArgumentOutOfRangeException(nameof(chordLengthBwd), "Chord length (backwards) must be positive but was " + chordLengthBwd);

            _track = track ?? throw new ArgumentNullException();
            _chordLengthFwd = chordLengthFwd;
            _chordLengthBwd = chordLengthBwd;
            _perpendicularToCant = perpendicularToCant;
        }

        public double ChordLengthForward => _chordLengthFwd;

        public double ChordLengthBackwards => _chordLengthBwd;

        public bool PerpendicularToCant => _perpendicularToCant;

        public bool TryGetVersines(Point3D point, TrackChordPosition position,
            out TrackChordVersines versines)
        {
            // The point must first project onto the track, because its local station is where the
            // chord is anchored.
            if (!_track.TryProject(true, point, true, out var proj))
            {
                versines = default(TrackChordVersines);
                return false;
            }

            if (!FindChord(proj, position, out var chord))
            {
                versines = default(TrackChordVersines);
                return false;
            }

            versines = chord.ComputeVersines(PerpendicularToCant);
            return true;
        }

        /// <summary>
        /// Batch form that shares one projection across all positions. The out array is allocated
        /// before any work, so on a false return the caller still gets it, with every entry from
        /// the first failing position onward left at its default.
        /// </summary>
        public bool TryGetVersines(Point3D point, TrackChordPosition[] positions,
            out TrackChordVersines[] versines)
        {
            if (positions == null)
                throw new ArgumentNullException(nameof(positions));

            var num = positions.Length;
            if (num == 0)
                throw new ArgumentOutOfRangeException(nameof(positions), "positions must not be empty" + num);

            versines = new TrackChordVersines[num];

            if (!_track.TryProject(true, point, true, out var proj))
                return false;

            for (var i = 0; i < num; i++)
            {
                if (!FindChord(proj, positions[i], out var chord))
                    return false;

                versines[i] = chord.ComputeVersines(PerpendicularToCant);
            }

            return true;
        }

        /// <summary>
        /// Only a symmetric chord without the perpendicular-to-cant option gets past the guards.
        /// Unequal lengths throw, and so do equal lengths with PerpendicularToCant set. On failure
        /// both radii stay NaN.
        /// </summary>
        public bool TryGetVersinesAndRadius(Point3D point, TrackChordPosition position,
            out TrackChordVersines versines,
            out double radiusH, out double radiusV)
        {
            if (ChordLengthForward.Equals(ChordLengthBackwards))
            {
                if (PerpendicularToCant)
                    throw new InvalidOperationException("If perpendicularToCant is true, chordLengthFwd must be != chordLengthBwd");

                radiusH = radiusV = double.NaN;

                if (!_track.TryProject(true, point, true, out var proj) || !FindChord(proj, position, out var chord))
                {
                    versines = default(TrackChordVersines);
                    return false;
                }

                versines = chord.ComputeVersines(false);
                // The chord's 2D length is what ComputeRadii receives as its half-length argument.
                var chordLenHalf = chord.ChordLength2D;
                versines.ComputeRadii(chordLenHalf, out radiusH, out radiusV);
                return true;
            }

            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Only use this method, if chordLengthBackwards ({0}) == chordLengthForward ({1})", ChordLengthBackwards, ChordLengthForward));
        }

        /// <summary>
        /// Fits the chord by fixed-point iteration. The start stations lie the nominal lengths
        /// behind and ahead of the projection, and each round samples the end points, builds a
        /// TrackChord and compares its partial lengths with the targets. Example with a backward
        /// length of 10: a measured start partial of 10.003 gives deltaS1 = 0.003, so s1 moves
        /// 0.003 forward and that side shortens. s2 moves the opposite way to remove its own
        /// excess.
        /// </summary>
        internal bool FindChord(ITrackProjectionResult proj, TrackChordPosition position, out TrackChord chord)
        {
            var fAccessor = GetChordSampler(position, proj);
            var track = _track.LocalTrack;
            // The projection itself is sampled, so the chord's middle point uses the same kind of
            // cross-section point as both ends.
            var intersection = fAccessor(proj);
            var s1 = proj.LocalStation - ChordLengthBackwards;
            var s2 = proj.LocalStation + ChordLengthForward;

            for (var i = 0; i < MaxIterations; i++)
            {
                // Fails as soon as either end station leaves the local track, because points
                // beyond it cannot be evaluated.
                if (s1 < track.LocalBeginStation || s2 > track.LocalEndStation)
                {
                    chord = null;
                    return false;
                }

                var pt1 = fAccessor(track.EvaluateAtLocalStation(s1));
                var pt2 = fAccessor(track.EvaluateAtLocalStation(s2));

                chord = new TrackChord(position, proj, intersection, pt1, pt2);

                var deltaS1 = chord.PartialLengthFromStart - ChordLengthBackwards;
                var deltaS2 = chord.PartialLengthToEnd - ChordLengthForward;

                if (Math.Abs(deltaS1) < ChordLengthPrecision && Math.Abs(deltaS2) < ChordLengthPrecision)
                    return true;

                s1 += deltaS1;
                s2 -= deltaS2;
            }

            // Reaching MaxIterations rounds without convergence counts as failure.
            chord = null;
            return false;
        }

        /// <summary>
        /// Maps a chord position to a function that picks one point from a track cross-section;
        /// unknown enum values throw.
        /// </summary>
        internal static Func<ILocalTrackInfo, Point3D> GetChordSampler(TrackChordPosition position, ILocalTrackInfo proj)
        {
            switch (position)
            {
                case TrackChordPosition.LeftRailHead:
                    return ti => ti.LeftRailAtMidOfRailHead;
                case TrackChordPosition.LeftRailInnerEdge:
                    return ti => ti.LeftRailAtInnerEdge;
                case TrackChordPosition.TrackCenter:
                    return ti => ti.TrackCenter;
                case TrackChordPosition.Axis3D:
                    return GetAxis3DSampler(proj);
                case TrackChordPosition.Axis2DAndGradient:
                    return GetAxis2DAndGradientSampler(proj);
                case TrackChordPosition.RightRailInnerEdge:
                    return ti => ti.RightRailAtInnerEdge;
                case TrackChordPosition.RightRailHead:
                    return ti => ti.RightRailAtMidOfRailHead;
                default:
                    throw new ArgumentOutOfRangeException(nameof(position), "position was: " + position);
            }
        }

        /// <summary>
        /// Captures the projection's position reference rail once, so every sample along the chord
        /// uses that rail. The height reference rail, by contrast, is read from each sampled
        /// cross-section.
        /// </summary>
        internal static Func<ILocalTrackInfo, Point3D> GetAxis3DSampler(ILocalTrackInfo proj)
        {
            var defRail = proj.PositionReferenceRail;
            return ti => ti.GetTrackAxisVirtual(defRail, ti.HeightReferenceRail, false);
        }

        /// <summary>
        /// Same as the 3D axis sampler, except that it passes true as the last argument of
        /// GetTrackAxisVirtual.
        /// </summary>
        internal static Func<ILocalTrackInfo, Point3D> GetAxis2DAndGradientSampler(ILocalTrackInfo proj)
        {
            var defRail = proj.PositionReferenceRail;
            return ti => ti.GetTrackAxisVirtual(defRail, ti.HeightReferenceRail, true);
        }
    }
}
