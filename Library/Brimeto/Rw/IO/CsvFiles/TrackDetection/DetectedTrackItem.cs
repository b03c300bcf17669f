/*
 * Holds one detected track point: its point number, a confidence value, an estimated station, the
 * left rail, centre and right rail positions, cant, gauge, reference sides and track-to-track
 * distance. The constructor sets every value once and none can be changed afterwards.
 */
using Brimeto.Rw.Core.VectorMath;
using Side = Brimeto.Rw.Core.Side;

namespace Brimeto.Rw.IO.CsvFiles.TrackDetection
{
    public class DetectedTrackItem
    {
        /// <summary>Point Number (Name)</summary>
        public string PointNumber { get; private set; }

        /// <summary>How confident it is that the track is correct.</summary>
        public double Confidence { get; private set; }

        /// <summary>
        /// Taken as given from the constructor's station argument; nothing here derives or checks
        /// it.
        /// </summary>
        public double StationEstimate { get; private set; }
        public Point3D LeftRail { get; private set; }
        public Point3D TrackCenter { get; private set; }
        public Point3D RightRail { get; private set; }

        /// <summary>SuperElevation/signedCant</summary>
        public double SignedCant { get; private set; }

        public double Gauge { get; private set; }

        /// <summary>Side of rail used to extrapolate height</summary>
        public Side HeightRefSide { get; private set; }

        /// <summary>Side of rail used to extrapolate positional information</summary>
        public Side PositionRefSide { get; private set; }

        /// <summary>
        /// Stored exactly as passed to the constructor; no unit or range is enforced here.
        /// </summary>
        public double TrackToTrackDistance { get; private set; }

        public DetectedTrackItem(int pointNumber, double confidence, double station, Point3D leftRail, Point3D trackCenter, Point3D rightRail, double signedCant, double gauge, Side heightRefSide, Side positionRefSide, double trackToTrackDistance)
        {
            // The numeric point number is kept as text, so it is exposed as a string, for example
            // 42 becomes "42".
            PointNumber = pointNumber.ToString();
            Confidence = confidence;
            StationEstimate = station;
            LeftRail = leftRail;
            TrackCenter = trackCenter;
            RightRail = rightRail;
            SignedCant = signedCant;
            Gauge = gauge;
            HeightRefSide = heightRefSide;
            PositionRefSide = positionRefSide;
            TrackToTrackDistance = trackToTrackDistance;
        }
    }
}
