#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.PatternMatching.ColoredShapes;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
#endregion

namespace Brimeto.Rw.Core.PatternMatching.Checkerboard
{
    /// <summary>
    ///     Finds a given checkerboard in a set of 3D scan points with reflections.
    ///     The resulting Iso-Intensity points can then for example be matched to a 3D point cloud of GTS data.
    /// </summary>
    public class CheckerboardDetector
    {
        /// <summary>
        ///     THe minimum number of points to start with for detection.
        /// </summary>
        public const int MinPointCountBegin = 60;

        /// <summary>
        ///     The minimum number of points for a final successful detection.
        /// </summary>
        public const int MinPointCountRefined = 50;

        /// <summary>
        ///     The minimum plane fit quality required for the initial detection of a planar set of points.
        /// </summary>
        public const double RequiredInitialPlaneQuality = 2.0;

        /// <summary>
        ///     The minimum plane fit quality required for refined detection with final correspondence computation.
        ///     In the second stage of detection (after an initial detection with a weaker plane fit requirement),
        ///     we require a planar set of points of higher quality.
        /// </summary>
        public const double RequiredFinalPlaneQuality = 4.0;

        /// <summary>
        ///     The minimum required correspondence for accepting a checkerboard detection result.
        /// </summary>
        public const double MinimumCheckerBoardCorrespondence = 0.8;

        /// <summary>
        ///     The minimum size of a decisive reflection contrast for performing a detection.
        /// </summary>
        /// <remarks>
        ///     3276 is 5 % of the full reflection range of 65535.
        /// </remarks>
        public const ushort MinimumDeltaContrast = 3276; // 5 % of reflectivity.

        /// <summary>
        ///     Writes debug point cloud files of intermediate results?
        /// </summary>
        private const bool WriteDebugFiles = false;

        /// <summary>
        /// The list is the caller's own instance; refined detection removes points from it and
        /// large clouds are shuffled in place, so the caller sees both changes.
        /// </summary>
        private readonly List<ScanPoint3D> scanPoints;
        private readonly double sideLength;
        private readonly bool useDiagonalCheckerBoard;

        private readonly ushort reflectionThreshold;
        private readonly ushort reflectionLow;
        private readonly ushort reflectionHigh;

        private readonly IColoredShape2D coloredShape;

        private Point3D checkerboardCenter;
        private Vector3D checkerboardNormal;
        private Vector3D checkerboardUp;
        private Vector3D checkerboardRight;

        private CheckerBoardDetectorResult state;

        private IterativeClosestShape2D iterativeClosestShape;

        /// <summary>
        /// Count at construction; PointCount drops below it once refinement removes points far from
        /// the center.
        /// </summary>
        private readonly int originalPointCount;

        private readonly Histogram<ushort> reflectionHistogram;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CheckerboardDetector"/> class.
        ///     You will be able to perform detection with this instance if this constructor terminated with the state property
        ///     being set to <see cref="CheckerBoardDetectorResult.DetectionNotStarted"/>.
        /// </summary>
        /// <param name="scanPoints">
        ///     Scan point in world coordinates coming from a surveying instrument,
        ///     that must surround a planar checkerboard.
        ///     The number of points must be larger than <see cref="MinPointCountBegin"/>
        /// </param>
        /// <param name="sideLength">
        ///     The sideLength of the checkerboard we want to find in the given set of scan points.
        /// </param>
        /// <param name="diagonal">
        ///     <see langword="true"/> if the checkerboard to be detected is rotated by 45°;
        ///     otherwise, <see langword="false"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">On <paramref name="scanPoints"/> being <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     On an invalid value for <paramref name="sideLength"/>.
        ///     It must not be NaN, NegativeInfinity or PositiveInfinity and be between 0.05 m = 5 cm and 0.5 m = 50 cm.
        /// </exception>
        public CheckerboardDetector(List<ScanPoint3D> scanPoints, double sideLength, bool diagonal)
        {
            // The null check comes before the point count test, so a null list throws instead of
            // reporting NotEnoughPoints.
            if (scanPoints == null)
            {
                throw new ArgumentNullException();
            }

            if (double.IsNaN(sideLength)
                || double.IsInfinity(sideLength)
                || sideLength < 0.05 || sideLength > 0.5)
            {
                throw new ArgumentOutOfRangeException("sideLength", "Invalid value: " + sideLength);
            }

            // Exactly MinPointCountBegin points is also too few. On this early return the fields
            // stay unset, so later members that use scanPoints or IterativeClosestShape fail on
            // this instance.
            if (scanPoints.Count <= MinPointCountBegin)
            {
                State = CheckerBoardDetectorResult.NotEnoughPoints;
                return;
            }

            this.scanPoints = scanPoints;
            originalPointCount = scanPoints.Count;
            this.sideLength = sideLength;
            useDiagonalCheckerBoard = diagonal;
            reflectionHistogram = new Histogram<ushort>();

            // The first fit uses the weaker quality requirement of 2.0; the stricter 4.0 is only
            // demanded after outliers are removed in TryRefineDetection.
            if (!FindPlaneOfMaxSize(this.scanPoints, RequiredInitialPlaneQuality, out checkerboardCenter, out checkerboardNormal, out checkerboardUp, out checkerboardRight))
            {
                State = CheckerBoardDetectorResult.NotPlanar;
                return;
            }

            // Only this first projection fills the histogram; the projection after refinement
            // passes none, so the reflection levels always come from the full initial cloud.
            var reflectionPoints = GetReflectionPoints(this.scanPoints, checkerboardCenter, checkerboardRight, checkerboardUp, ReflectionHistogram);
            if (!GetReflectionThreshold(ReflectionHistogram, out reflectionLow, out reflectionThreshold, out reflectionHigh))
            {
                State = CheckerBoardDetectorResult.BadReflection;
                return;
            }

            // The diagonal board is built with topIsBlack true and the straight board with false,
            // so the value differs by layout rather than being chosen by the caller.
            if (diagonal)
            {
                coloredShape = new DiagonalCheckerBoard2D(sideLength, true, reflectionThreshold);
            }
            else
            {
                coloredShape = new CheckerBoard2D(sideLength, false, reflectionThreshold);
            }

            // The matcher works in the 2D plane basis just computed; its translation is mapped
            // back to 3D with the same right and up vectors in CheckerBoardCenter.
            IterativeClosestShape = new IterativeClosestShape2D(coloredShape, reflectionPoints, WriteDebugFiles);

            State = CheckerBoardDetectorResult.DetectionNotStarted;
        }

        /// <summary>
        ///     Gets the current state of the detection.
        /// </summary>
        public CheckerBoardDetectorResult State
        {
            get { return state; }
            private set { state = value; }
        }

        /// <summary>
        ///     Gets the point matching algorithm which does the detection work, when performed.
        /// </summary>
        public IterativeClosestShape2D IterativeClosestShape
        {
            get { return iterativeClosestShape; }
            private set { iterativeClosestShape = value; }
        }

        /// <summary>
        ///     Gets the current number of scan points of this detection instance.
        /// </summary>
        /// <remarks>
        ///     The number of points may be reduced during refined detection.
        /// </remarks>
        public int PointCount
        {
            get { return scanPoints.Count; }
        }

        /// <summary>
        ///     Gets the original number of points
        /// </summary>
        public int OriginalPointCount
        {
            get { return originalPointCount; }
        }

        /// <summary>
        ///     Gets a reference to a <see cref="Histogram{T}"/> of the reflections of the scan points
        ///     this detection instance was initialized with.
        /// </summary>
        public Histogram<ushort> ReflectionHistogram
        {
            get { return reflectionHistogram; }
        }

        /// <summary>
        ///     Gets the low reflection value of associated with this checker board after a successful detection.
        /// </summary>
        public ushort ReflectionLow
        {
            get { return reflectionLow; }
        }

        /// <summary>
        ///     Gets the threshold value between a White and a Black reflection value of associated with this checker board after a successful detection.
        /// </summary>
        public ushort ReflectionThreshold
        {
            get { return reflectionThreshold; }
        }

        /// <summary>
        ///     Gets the high reflection value of associated with this checker board after a successful detection.
        /// </summary>
        public ushort ReflectionHigh
        {
            get { return reflectionHigh; }
        }

        /// <summary>
        /// Gets the center location of the detected checkerboard.
        /// </summary>
        public Point3D CheckerBoardCenter
        {
            get
            {
                switch (State)
                {
                    case CheckerBoardDetectorResult.DetectionNotStarted:
                        throw new InvalidOperationException("You cannot retrieve the checkerboard location without performing a detection.");
                    // Processing means the iteration limit was hit or a step failed; the last
                    // translation is still returned as a best estimate.
                    case CheckerBoardDetectorResult.Processing:
                    case CheckerBoardDetectorResult.Success:
                    case CheckerBoardDetectorResult.LowCorrespondence:
                        break;
                    default:
                        throw new InvalidOperationException("You cannot retrieve the checkerboard location of: " + State);
                }

                var translation = IterativeClosestShape.Translation;

                // Result of last point matching iteration:
                var result = checkerboardCenter - translation.X * checkerboardRight - translation.Y * checkerboardUp;
                
                return result;
            }
        }

        public double Correspondence
        {
            get { return IterativeClosestShape.Correspondence; }
        }

        /// <summary>
        /// Gets the right, up and normal vectors of the detected checkerboard,
        /// where right and normal are oriented relative to the given <paramref name="viewpoint"/>.
        /// </summary>
        public void GetCheckerBoardVectors(Point3D viewpoint, out Vector3D right, out Vector3D up, out Vector3D normal)
        {
            // Before any matching step the basis vectors are only the plane fit, so access is
            // refused until at least one iteration has run.
            var i = IterativeClosestShape.IterationCount;

            if (i == 0)
            {
                throw new InvalidOperationException("You cannot retrieve the checkerboard normal without performing a detection.");
            }

            var u = checkerboardUp;
            up = u;

            // Right and normal are flipped together so the basis stays right-handed with up
            // unchanged; the normal ends up pointing toward the viewpoint.
            if (Vector3D.DotProductNormalized(new Vector3D(viewpoint, checkerboardCenter), checkerboardNormal) < 0)
            {
                right = checkerboardRight;
                normal = checkerboardNormal;
            }
            else
            {
                right = -checkerboardRight;
                normal = -checkerboardNormal;
            }
        }

        /// <summary>
        /// Runs the detection and, if it yields a result, refines it with the scan points close to the detected checkerboard.
        /// </summary>
        public void RunDetection()
        {
            // The coarse pass allows 30 iterations and stops once the translation changes by less
            // than 0.001 between steps; the refined pass allows 100 iterations and 0.00001.
            var maxIterations = 30;
            var translationConvergenceThreshold = 0.001;

            RunDetection(maxIterations, translationConvergenceThreshold);

            switch (State)
            {
                case CheckerBoardDetectorResult.Success:
                case CheckerBoardDetectorResult.LowCorrespondence:
                    // Refinement runs after a LowCorrespondence result as well, since a cleaner
                    // point set may still reach the required correspondence.
                    if (TryRefineDetection())
                    {
                        RunDetection(100, 0.00001);
                    }
                    return;
            }
        }

        private bool TryRefineDetection()
        {
            // Read before the plane is refitted, because CheckerBoardCenter uses the current
            // matcher translation with the old basis.
            var viewpoint = CheckerBoardCenter;

            var normal = checkerboardNormal;
            var right = checkerboardRight;
            var up = checkerboardUp;

            // The diagonal board's squares are turned 45° against the plane basis, so the square
            // cut-out below is rotated to follow the board's own edges.
            if (useDiagonalCheckerBoard)
            {
                // Rotate by 45° about the checkerboard normal:
                right = right.RotateAbout(normal, Math.PI / 4);
                up = up.RotateAbout(normal, Math.PI / 4);
            }
            
            // Only consider points at this checkerboard. Remove all further away.
            var maxDistance = 0.9 * sideLength / 2;

            scanPoints.RemoveAll(p =>
            {
                var v = new Vector3D(viewpoint, p.Point);
                var dr = Math.Abs(right.DotProduct(v));
                var du = Math.Abs(up.DotProduct(v));
                return Math.Max(dr, du) >= maxDistance;
            });

            if (scanPoints.Count < MinPointCountRefined)
            {
                State = CheckerBoardDetectorResult.NotEnoughPoints;
                return false;
            }

            // This overwrites the center and basis, so after refinement the matcher translation is
            // relative to the refitted plane center.
            if (!FindPlaneOfMaxSize(scanPoints, RequiredFinalPlaneQuality, out checkerboardCenter, out checkerboardNormal, out checkerboardUp, out checkerboardRight))
            {
                State = CheckerBoardDetectorResult.NotPlanar;
                return false;
            }

            var reflectionPoints = GetReflectionPoints(scanPoints, checkerboardCenter, checkerboardRight, checkerboardUp);
            IterativeClosestShape = new IterativeClosestShape2D(coloredShape, reflectionPoints, WriteDebugFiles);
            // Resetting the state lets the second RunDetection pass its state check.
            State = CheckerBoardDetectorResult.DetectionNotStarted;

            return true;
        }

        /// <summary>
        /// Runs up to <paramref name="maxIterations"/> iterations of the point matching until the translation converges.
        /// </summary>
        /// <param name="maxIterations">
        /// Must be at least 10.
        /// </param>
        /// <param name="translationConvergenceThreshold">
        /// The change of translation between two iterations below which the matching is considered converged.
        /// </param>
        public void RunDetection(int maxIterations, double translationConvergenceThreshold)
        {
            // Values below 10 are rejected.
            if (maxIterations < 10)
            {
                throw new ArgumentOutOfRangeException("maxIterations", "We have to choose a number smaller than MaxIterations / 2. That is error prone.");
            }

            // Failure states return silently and leave the state as is; states that already hold a
            // result throw, so a new matcher has to be set up before rerunning.
            switch (State)
            {
                case CheckerBoardDetectorResult.DetectionNotStarted:
                    break;
                case CheckerBoardDetectorResult.Success:
                case CheckerBoardDetectorResult.Processing:
                case CheckerBoardDetectorResult.LowCorrespondence:
                    throw new InvalidOperationException("You cannot pass a RunDetection with an finished detection.");
                default:
                    return;
            }

            var oldTranslation = IterativeClosestShape.Translation;

            while (true)
            {
                // A failed step or reaching the iteration limit both end in Processing without
                // correspondence being assessed.
                if (!IterativeClosestShape.SingleStep()
                    || IterativeClosestShape.IterationCount >= maxIterations)
                {
                    State = CheckerBoardDetectorResult.Processing;
                    return;
                }

                var translationDifference = IterativeClosestShape.Translation.Distance(oldTranslation);

                // The convergence test compares consecutive iterations, not the distance from the
                // start.
                oldTranslation = IterativeClosestShape.Translation;

                if (translationDifference < translationConvergenceThreshold)
                {
                    break;
                }
            }

            State = Correspondence < MinimumCheckerBoardCorrespondence
                ? CheckerBoardDetectorResult.LowCorrespondence
                : CheckerBoardDetectorResult.Success;
        }

        /// <summary>
        /// Determines whether a plane with a fit quality of at least <paramref name="maxPlanarity"/> exists in the provided scan points.
        /// If so, the plane with its basis is returned.
        /// </summary>
        /// <param name="points">
        /// The points cloud may contain a planar structure or not.
        /// </param>
        /// <param name="maxPlanarity">
        /// The minimum required plane fit quality.
        /// </param>
        /// <param name="checkerboardCenter">
        /// The center point of the fitted plane.
        /// If no such plane is detected, <see cref="Point3D.Undefined"/> will be returned.
        /// </param>
        /// <param name="checkerboardNormal">
        /// The normal vector of the fitted plane.
        /// If no such plane is detected, <see cref="Vector3D.Undefined"/> will be returned.
        /// </param>
        /// <param name="checkerboardUp">
        /// The y axis of a basis for the fitted plane.
        /// If no such plane is detected, <see cref="Vector3D.Undefined"/> will be returned.
        /// </param>
        /// <param name="checkerboardRight">
        /// The x axis of a basis for the fitted plane.
        /// If no such plane is detected, <see cref="Vector3D.Undefined"/> will be returned.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if a plane with a fit quality of at least <paramref name="maxPlanarity"/> was found in <paramref name="points"/>;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        private static bool FindPlaneOfMaxSize(IList<ScanPoint3D> points, double maxPlanarity, out Point3D checkerboardCenter, out Vector3D checkerboardNormal, out Vector3D checkerboardUp, out Vector3D checkerboardRight)
        {
            // Plane fit is O(n), so only fit a limited selection of the points.
            var pointCount = points.Count;
            // Example: 5000 points are reduced to 1000 for the fit, which also reorders the
            // caller's list.
            const int maxCount = 1000;

            IList<Point3D> selectedPoints;

            if (pointCount > maxCount)
            {
                selectedPoints = GetLimitedPointSelection(points, maxCount);
            }
            else
            {
                selectedPoints = points.Select(p => p.Point).ToList();
            }

            if (!Plane3D.TryFitPlaneTo3DPoints(selectedPoints, out var result, out var planarity)
                || planarity < maxPlanarity)
            {
                checkerboardCenter = Point3D.Undefined;
                checkerboardNormal = Vector3D.Undefined;
                checkerboardUp = Vector3D.Undefined;
                checkerboardRight = Vector3D.Undefined;
                return false;
            }

            checkerboardCenter = result.Point;
            checkerboardNormal = result.NormalVector.Normalize();

            // Calculate basis:
            if (Math.Abs(Vector3D.DotProduct(Vector3D.ZAxis, checkerboardNormal)) < 0.9)
            {
                checkerboardRight = Vector3D.CrossProduct(Vector3D.ZAxis, checkerboardNormal).Normalize();
                checkerboardUp = Vector3D.CrossProduct(checkerboardNormal, checkerboardRight).Normalize();
            }
            else
            {
                checkerboardUp = Vector3D.CrossProduct(checkerboardNormal, Vector3D.XAxis).Normalize();
                checkerboardRight = Vector3D.CrossProduct(checkerboardUp, checkerboardNormal).Normalize();
            }

            return true;
        }

        /// <summary>
        /// Given a set of scan points this method selects a random subset of <paramref name="count"/> points.
        /// Note that the order of the supplied points is shuffled.
        /// </summary>
        /// <param name="points">
        /// The original point cloud.
        /// </param>
        /// <param name="count">
        /// The number of points to use. Must be smaller than the number of points supplied.
        /// </param>
        /// <returns>
        /// The requested number of points.
        /// </returns>
        private static IList<Point3D> GetLimitedPointSelection(IList<ScanPoint3D> points, int count)
        {
            var pointCount = points.Count;

            if (pointCount <= count)
            {
                throw new ArgumentException();
            }

            // A fixed seed makes the choice of points, and so the fitted plane, repeat for the
            // same input order.
            RandomExtensions.Shuffle(new Random(42), points);

            var result = new List<Point3D>(count);
            result.AddRange(points.Select(p => p.Point).Take(count));

            return result;
        }

        private static ScanPoint2D[] GetReflectionPoints(IList<ScanPoint3D> points, Point3D checkerboardCenter, Vector3D checkerboardRight, Vector3D checkerboardUp, Histogram<ushort> histogram = null)
        {
            var result = new ScanPoint2D[points.Count];

            for (int i = 0; i < points.Count; i++)
            {
                var surveyingPoint = points[i];
                var translated = new Vector3D(checkerboardCenter, surveyingPoint.Point);
                var x = checkerboardRight.DotProduct(translated);
                var y = checkerboardUp.DotProduct(translated);

                result[i] = new ScanPoint2D(x, y, surveyingPoint.Reflection);
                histogram?.Add(surveyingPoint.Reflection);
            }

            return result;
        }

        private static bool GetReflectionThreshold(Histogram<ushort> histogram, out ushort reflectionLow, out ushort reflectionThreshold, out ushort reflectionHigh)
        {
            reflectionLow = 0;
            reflectionThreshold = 0;
            reflectionHigh = 0;

            // Fewer than 10 distinct bins are too little spread to place quartiles.
            if (histogram.BinCount < 10)
            {
                return false;
            }

            var cumulativeDensities = histogram.GetCumulativeDensities();

            var assigned = 0;

            // Walks the bins in order of rising cumulative density and takes the first bins
            // reaching 25 %, 50 % and 75 % as the low, threshold and high levels.
            foreach (var kvp in cumulativeDensities.OrderBy(t => t.Value))
            {
                var density = kvp.Value;

                if (assigned == 0 && density >= 0.25f)
                {
                    reflectionLow = kvp.Key;
                    assigned++;
                }
                if (assigned == 1 && density >= 0.50f)
                {
                    reflectionThreshold = kvp.Key;
                    assigned++;
                }
                if (assigned == 2 && density >= 0.75f)
                {
                    reflectionHigh = kvp.Key;
                    break;
                }
            }

            // If the 75 % level is never reached, reflectionHigh stays 0 and the int difference is
            // negative, so this also fails.
            if (reflectionHigh - reflectionLow < MinimumDeltaContrast)
            {
                return false;
            }

            return true;
        }
    }
}
