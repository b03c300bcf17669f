using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.PatternMatching;
using Brimeto.Rw.Core.PatternMatching.Checkerboard;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreDevices
{
    public class PatternMatchingTests
    {
        // The reference is the source turned by 2° and shifted by (0.05, -0.03); starting
        // from no turn and no shift, ICP finds both.
        [Fact]
        public void IterativeClosestPoint2DRecoversAKnownRotationAndShift()
        {
            var source = Enumerable.Range(0, 40).Select(i => new Point2D(i * 0.5, Math.Sin(i * 0.7) * 2 + i * i * 0.01)).ToArray();
            var r = Matrix2D.Rotate(2 * Math.PI / 180);
            var shift = new Vector2D(0.05, -0.03);
            var reference = source.Select(p => r * p + shift).ToList();

            var icp = new IterativeClosestPoint2D(source, reference, Matrix2D.Identity, new Vector2D(0, 0))
            {
                WeightingFunction = IterativeClosestPoint2D.LinearDistanceWeightingFunc(1.0)
            };
            Assert.True(icp.IterateFixed(50));

            Assert.Equal(r.M21, icp.Rotation.M21, 6);
            Assert.Equal(r.M11, icp.Rotation.M11, 6);
            Assert.Equal(0.05, icp.Translation.X, 6);
            Assert.Equal(-0.03, icp.Translation.Y, 6);
            Assert.Equal(1.0, icp.Correspondence, 6);
        }

        // A 0.3 m checkerboard in the plane y = 5 centred on (1, 5, 2), black top right and
        // bottom left (the straight board's layout), scanned with an extra strip right of the
        // board (half dark, half bright) that moves the centroid of the cloud by 0.05 m; the
        // detector still finds the board centre.
        [Fact]
        public void CheckerboardDetectorFindsTheBoardCentreInASyntheticScan()
        {
            var points = new List<ScanPoint3D>();
            int n = 0;
            for (double u = -0.15; u <= 0.25001; u += 0.005)
                for (double v = -0.15; v <= 0.15001; v += 0.005)
                {
                    bool onBoard = u < 0.15;
                    bool black = onBoard ? (u < 0) == (v < 0) : v >= 0;
                    ushort reflection = (ushort)((black ? 6000 : 40000) + (n++ % 13) * 37);
                    points.Add(new ScanPoint3D(1 + u, 5, 2 + v, reflection));
                }

            var detector = new CheckerboardDetector(points, 0.3, false);
            detector.RunDetection();

            Assert.Equal(CheckerBoardDetectorResult.Success, detector.State);
            Assert.Equal(1, detector.CheckerBoardCenter.X, 3);
            Assert.Equal(5, detector.CheckerBoardCenter.Y, 3);
            Assert.Equal(2, detector.CheckerBoardCenter.Z, 3);
        }

        // The same scan with saturated reflections, dark 6000 (a few 5000 + k·37) and bright
        // 40000: the 6000 bin reaches both 25 % and 50 %, the 40000 bin 75 %.
        [Fact]
        public void CheckerboardDetectorFindsTheBoardWhenOneBinHoldsTwoQuartiles()
        {
            var points = new List<ScanPoint3D>();
            int n = 0;
            for (double u = -0.15; u <= 0.25001; u += 0.005)
                for (double v = -0.15; v <= 0.15001; v += 0.005)
                {
                    bool black = u < 0.15 ? (u < 0) == (v < 0) : v >= 0;
                    ushort reflection = (ushort)(!black ? 40000 : n++ % 20 == 0 ? 5000 + (n / 20 % 10) * 37 : 6000);
                    points.Add(new ScanPoint3D(1 + u, 5, 2 + v, reflection));
                }

            var detector = new CheckerboardDetector(points, 0.3, false);
            detector.RunDetection();

            Assert.Equal(CheckerBoardDetectorResult.Success, detector.State);
            Assert.Equal(1, detector.CheckerBoardCenter.X, 3);
            Assert.Equal(2, detector.CheckerBoardCenter.Z, 3);
        }

        [Fact]
        public void CheckerboardDetectorRefusesTooFewPointsAndAFlatReflection()
        {
            var few = Enumerable.Range(0, 60).Select(i => new ScanPoint3D(i * 0.01, 5, 0, (ushort)1000)).ToList();
            Assert.Equal(CheckerBoardDetectorResult.NotEnoughPoints, new CheckerboardDetector(few, 0.3, false).State);

            var flat = Enumerable.Range(0, 400).Select(i => new ScanPoint3D((i % 20) * 0.01, 5, (i / 20) * 0.01, (ushort)(1000 + i % 12))).ToList();
            Assert.Equal(CheckerBoardDetectorResult.BadReflection, new CheckerboardDetector(flat, 0.3, false).State);
        }
    }
}
