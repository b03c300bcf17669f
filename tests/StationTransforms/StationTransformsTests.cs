using System;
using System.Linq;
using Brimeto.Rw.Core.Devices;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Totalstations;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.StationSetup;
using Brimeto.Rw.StationSetup.Transformations;
using Brimeto.Rw.StationSetup.Transformations.Helmert4P;
using Brimeto.Rw.StationSetup.Transformations.Helmert7P;
using Xunit;

namespace Tests.StationTransforms
{
    public class StationTransformsTests
    {
        // The host hands in the total station; this one is levelled at its own origin and
        // turns a reading into its polar point (prism ignored).
        private class LevelTotalstation : ITotalstation
        {
            public Point3D CalculateToOrigin(Measurement m, Prism prism) => new SphericalPoint(m.Distance, m.Hz, m.V);
            public Point3D CalculateFromOrigin(Point3D point) => point;
            public Point3D CalculateToPickUpPoint(Measurement measurement) => throw new NotSupportedException();
            public Point3D CalculateToPickUpPoint(Point3D point) => throw new NotSupportedException();
            public Point3D CalculateToPickUpPoint(Measurement measurement, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateToPickUpPoint(Point3D point, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateFromPickUpPoint(Measurement measurement) => throw new NotSupportedException();
            public Point3D CalculateFromPickUpPoint(Point3D point) => throw new NotSupportedException();
            public Point3D CalculateFromPickUpPoint(Measurement measurement, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateFromPickUpPoint(Point3D point, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateToOrigin(Measurement measurement) => throw new NotSupportedException();
            public Point3D CalculateToOrigin(Point3D point) => throw new NotSupportedException();
            public Point3D CalculateToOrigin(Point3D point, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateFromOrigin(Measurement measurement) => throw new NotSupportedException();
            public Point3D CalculateFromOrigin(Measurement measurement, Prism prism) => throw new NotSupportedException();
            public Point3D CalculateFromOrigin(Point3D point, Prism prism) => throw new NotSupportedException();
            public AffineTransform3D CreateTransformationMatrixToPickUpPoint() => throw new NotSupportedException();
            public AffineTransform3D CreateTransformationMatrixFromPickUpPoint() => throw new NotSupportedException();
            public AffineTransform3D CreateTransformationMatrixToOrigin() => throw new NotSupportedException();
            public AffineTransform3D CreateTransformationMatrixFromOrigin() => throw new NotSupportedException();
            public Weather Weather { get; set; }
            public PPMCorrectionConstants PPMCorrectionConstants { get; set; }
            public PickUpPoint PickUpPoint { get; set; }
        }

        private static readonly Point3D Station = new Point3D(1000, 2000, 100);
        private const double Orientation = 0.7, Scale = 1.0002;

        private static readonly Point3D[] References =
        {
            new Point3D(1040, 2030, 102), new Point3D(970, 2045, 99), new Point3D(1010, 1950, 101), new Point3D(950, 1980, 104),
        };

        // Backsights on the references, observed from the station turned by Orientation and
        // scaled by Scale (the height is scaled too only in the spatial case).
        private static StationSetup Setup(ITransformation transformation, int count, bool scaleHeight)
        {
            var setup = new StationSetup("S1", new LevelTotalstation(), transformation);
            Matrix2D back = Matrix2D.Rotate(-Orientation);
            foreach (Point3D reference in References.Take(count))
            {
                Point2D xy = back * new Point2D(reference.X - Station.X, reference.Y - Station.Y) / Scale;
                double dz = (reference.Z - Station.Z) / (scaleHeight ? Scale : 1);
                SphericalPoint sp = new Point3D(xy.X, xy.Y, dz);
                var backsight = new Brimeto.Rw.StationSetup.Backsight("P" + setup.Backsights.Count) { ReferencePoint = reference, Dimensions = setup.DefaultDimension };
                backsight.Observations.Add(new Observation(DateTime.Now, 1, Face.Face_1, sp.Distance, sp.Azimuth, sp.Zenith));
                setup.Backsights.Add(backsight);
            }
            return setup;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HelmertRecoversStationOrientationAndScale(bool spatial)
        {
            ITransformation transformation = spatial ? new Helmert7PTransformation() : (ITransformation)new Helmert4PTransformation();
            StationSetup setup = Setup(transformation, 4, spatial);

            ITransformationParameters result = setup.CalculateTransformationParameters(null);

            Assert.Equal(Station.X, result.X, 6);
            Assert.Equal(Station.Y, result.Y, 6);
            Assert.Equal(Station.Z, result.Z, 6);
            Assert.Equal(Scale, result.Scale, 9);
            Assert.Equal(Orientation, result.RotZ.Rad, 9);
            Assert.All(result.Residuals, r => Assert.True(r.Difference.Length() < 1e-6));
            Point3D local = new Point3D(12, -7, 3);
            Point3D back = result.InverseTransform(result.Transform(local));
            Assert.Equal(0, new Vector3D(local, back).Length(), 9);
        }

        [Fact]
        public void HelmertSigmasOfThePlaneFitUseTwoEquationsPerPointLessFour()
        {
            StationSetup setup = Setup(new Helmert4PTransformation(), 4, false);
            setup.Backsights.First().ReferencePoint = new Point3D(1040.01, 2030, 102);

            ITransformationParameters result = setup.CalculateTransformationParameters(null);

            // The normal matrix of the rows (1, 0, x, -y) and (0, 1, y, x) inverts in closed form;
            // the variance factor is the squared residual sum over 2n - 4.
            double n = 4, sx = 0, sy = 0, s = 0;
            foreach (var backsight in setup.Backsights)
            {
                Point3D m = backsight.MeasuredPoint;
                sx += m.X;
                sy += m.Y;
                s += m.X * m.X + m.Y * m.Y;
            }
            double variance = result.MeanErrorRate * result.MeanErrorRate / (2 * n - 4);
            Assert.Equal(1.0, result.SigmaX / Math.Sqrt(variance / (n - (sx * sx + sy * sy) / s)), 9);
            Assert.Equal(1.0, result.SigmaScale / Math.Sqrt(variance / (s - (sx * sx + sy * sy) / n)), 9);
        }

        [Fact]
        public void HelmertSigmasOfThePlaneFitLeaveOutHeightOnlyBacksights()
        {
            StationSetup setup = Setup(new Helmert4PTransformation(), 4, false);
            setup.Backsights.First().ReferencePoint = new Point3D(1040.01, 2030, 102);
            ITransformationParameters plane = setup.CalculateTransformationParameters(null);

            // A levelled benchmark whose horizontal position is only approximate.
            var benchmark = new Brimeto.Rw.StationSetup.Backsight("H") { ReferencePoint = new Point3D(1025, 1990, 101), Dimensions = DimensionsForPoint.LevelHeight };
            benchmark.Observations.Add(new Observation(DateTime.Now, 1, Face.Face_1, 20, Angle.FromRad(0.3), Angle.FromRad(1.55)));
            setup.Backsights.Add(benchmark);
            ITransformationParameters result = setup.CalculateTransformationParameters(null);

            Assert.Equal(plane.MeanErrorRate, result.MeanErrorRate, 9);
            Assert.Equal(plane.SigmaX, result.SigmaX, 9);
            Assert.Equal(plane.SigmaScale, result.SigmaScale, 9);
            Assert.Equal(plane.SigmaRotZ.Rad, result.SigmaRotZ.Rad, 9);
        }

        [Theory]
        [InlineData(false, 1, DimensionsForPoint.AllComponents)]
        [InlineData(true, 2, DimensionsForPoint.Height)]
        [InlineData(true, 3, DimensionsForPoint.Horizontal)]
        public void TooFewUsableBacksightsAreRefused(bool spatial, int count, DimensionsForPoint lastDimensions)
        {
            ITransformation transformation = spatial ? new Helmert7PTransformation() : (ITransformation)new Helmert4PTransformation();
            StationSetup setup = Setup(transformation, count, spatial);
            setup.Backsights.Last().Dimensions = lastDimensions;

            Assert.False(setup.CanTransform(null));
            Assert.Throws<TransformationException>(() => setup.CalculateTransformationParameters(null));
        }

        [Fact]
        public void SightingsEitherSideOfNorthAverageToNorth()
        {
            var backsight = new Brimeto.Rw.StationSetup.Backsight("P");
            backsight.Observations.Add(new Observation(new DateTime(2020, 1, 1, 12, 0, 0), 1, Face.Face_1, 50.0, Angle.FromRad(0.002), Angle.FromRad(1.5)));
            backsight.Observations.Add(new Observation(new DateTime(2020, 1, 1, 12, 0, 2), 1, Face.Face_1, 50.0, Angle.FromRad(2 * Math.PI - 0.004), Angle.FromRad(1.5)));

            Assert.Equal(-0.001, Angle.SignedInnerAngle(Angle.Zero, backsight.AverageObservation.Hz).Rad, 9);
        }

        [Fact]
        public void TwoFacesAverageToFaceOneAndGiveTheIndexError()
        {
            var backsight = new Brimeto.Rw.StationSetup.Backsight("P");
            Angle hz = Angle.FromRad(0.4), v = Angle.FromRad(1.5), index = Angle.FromRad(0.001);
            backsight.Observations.Add(new Observation(new DateTime(2020, 1, 1, 12, 0, 0), 1, Face.Face_1, 50.0, hz, v + index));
            Assert.True(backsight.IndexError.IsUndefined);

            backsight.Observations.Add(new Observation(new DateTime(2020, 1, 1, 12, 0, 2), 1, Face.Face_2, 50.002, hz + Angle.PI, 2 * Angle.PI - v + index));

            Observation average = backsight.AverageObservation;
            Assert.Equal(50.001, average.Distance, 9);
            Assert.Equal(hz.Rad, average.Hz.Rad, 9);
            Assert.Equal(v.Rad, average.V.Rad, 9);
            Assert.Equal(new DateTime(2020, 1, 1, 12, 0, 1), average.Timestamp);
            Assert.Equal(index.Rad, backsight.IndexError.Rad, 9);
        }
    }
}
