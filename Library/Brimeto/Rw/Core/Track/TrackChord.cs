using System;
using System.Globalization;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track
{
	/// <summary>
	/// A single chord of the track.
	/// </summary>
	public class TrackChord
    {
        /// <summary>
        /// Position of the chord along the track.
        /// </summary>
        private readonly TrackChordPosition position;

        /// <summary>
        /// The target information for the chord.
        /// </summary>
        private readonly ITrackInfo targetInfo;

        /// <summary>
        /// Start point of the chord.
        /// </summary>
        private readonly Point3D start;

        /// <summary>
        /// Exact track intersection point.
        /// </summary>
        private readonly Point3D trackTarget;

        /// <summary>
        /// Exact chord target point.
        /// </summary>
        private readonly Point3D chordTarget;

        /// <summary>
        /// Corner point of the chord.
        /// </summary>
        private readonly Point3D end;

        /// <summary>
        /// Partial length of the chord from start.
        /// </summary>
        private readonly double partialLengthFromStart;

        /// <summary>
        /// Partial length of the chord to end.
        /// </summary>
        private readonly double partialLengthToEnd;
        
		/// <summary>
		/// Constructs a chord of the track.
		/// </summary>
		internal TrackChord(
            TrackChordPosition pos,
			ITrackInfo info,
            Point3D trackTarget,
			Point3D start,
			Point3D end)
        {
            this.position = pos;
            this.targetInfo = info;
            this.start = start;
            this.trackTarget = trackTarget;
            this.end = end;

			this.targetInfo = info;

			Line3D line = new Line3D(start, end);
            double length3d = Point3D.Distance(start, end);
            // The distance of the track target projected onto the start-end line splits the chord
            // into a part from start and a part to end.
            double length = line.ProjectedDistance(trackTarget);

            double rem = length3d - length;
			// Both parts must be positive, so the projected track target must lie strictly between
			// start and end. This also rules out a zero-length chord and keeps the division below
			// from dividing by zero.
			if (length <= 0d || rem <= 0d)
				throw new ArgumentException("Chord points are not distinct.");

            partialLengthFromStart = length;
            partialLengthToEnd = rem;

			// The chord target is the point on the straight chord at the same fraction as the
			// projection. For example, a length of 3 on a 3D length of 10 places it 30 % of the
			// way from start to end.
			this.chordTarget = Point3D.Lerp(start, end, length / length3d);
		}

        /// <summary>
        /// Chord position along the track.
        /// </summary>
        public TrackChordPosition Position
        {
            get { return this.position; }
        }

        /// <summary>
        /// The target information for the chord.
        /// </summary>
		public ITrackInfo TargetInfo
        {
			get { return this.targetInfo; }
		}

        /// <summary>
        /// Start point of the chord.
        /// </summary>
		public Point3D Start
        {
			get { return this.start; }
		}

        /// <summary>
        /// Exact track intersection point.
        /// </summary>
        public Point3D TrackTarget
        {
            get { return this.trackTarget; }
        }

        /// <summary>
        /// Exact chord target point.
        /// </summary>
        public Point3D ChordTarget
        {
            get { return this.chordTarget; }
        }

        /// <summary>
        /// Corner point of the chord.
        /// </summary>
        public Point3D End
        {
            get { return this.end; }
        }

        /// <summary>
        /// Partial length of the chord from start.
        /// </summary>
        public double PartialLengthFromStart
        {
            get { return this.partialLengthFromStart; }
        }

        /// <summary>
        /// Partial length of the chord to end.
        /// </summary>
        public double PartialLengthToEnd
        {
            get { return this.partialLengthToEnd; }
        }

        /// <summary>
        /// The full 3-dimensional length of the chord.
        /// </summary>
        public double ChordLength3D
        {
            // This is the sum of the two parts, which equals the start-end distance measured at
            // construction.
            get { return PartialLengthFromStart + PartialLengthToEnd; }
        }
        
        /// <summary>
        /// The full 2-dimensional length of the chord, ignoring differences
        /// in height.
        /// </summary>
        public double ChordLength2D
        {
            get { return Point3D.Distance2D(Start, End); }
        }

        /// <summary>
        /// Compute versines.
        /// </summary>
        /// <param name="perpendicularToCant">Consider the cant?</param>
        /// <returns></returns>
        public TrackChordVersines ComputeVersines(bool perpendicularToCant)
        {
            var coordinateCentered = true;
            var chordDirection = new Vector3D(this.Start, this.End);
            // When the cant is ignored, the frame is built with zero inclination, so the lateral
            // and height axes follow the chord alone.
            var cant = perpendicularToCant ? this.TargetInfo.Inclination : 0;
            TrackGeometryBase.BuildTrackFrame(chordDirection, coordinateCentered, perpendicularToCant, cant, out var localLatDir, out var localDir, out var localHgtDir);
            // The three-by-two system expresses the offset from the chord target to the track
            // target as lateral and height components. SVD gives a least-squares solution, so any
            // part of the offset along the chord direction is discarded. The height column is
            // negated, so the sign of the height versine is the reverse of the height axis.
            var equationMatrix = new SVD(new double[][]
            {
                new double[] { localLatDir.X, -localHgtDir.X },
                new double[] { localLatDir.Y, -localHgtDir.Y },
                new double[] { localLatDir.Z, -localHgtDir.Z },
            });
            var correctionArray = new Vector3D(this.ChordTarget, this.TrackTarget).ToArray();
            var versineResult = equationMatrix.Solve(correctionArray);
            // The first solution component is the lateral versine and the second is the height
            // versine.
            return new TrackChordVersines(this.Position, perpendicularToCant, versineResult[0], versineResult[1]);
        }

        /// <summary>
        /// Debug output.
        /// </summary>
		public override string ToString()
        {
            // Each ToString call runs a full SVD solve through ComputeVersines, so it is not free
            // to call in tight loops.
            var versines = ComputeVersines(true);
            return string.Format(NumberFormatInfo.InvariantInfo, "@{0:0.###} Partial={1:0.000}/{2:0.000}, Versines={3}",
                this.TargetInfo.LocalStation, PartialLengthFromStart, PartialLengthToEnd, versines);
        }
    }
}
