using System;
using TortaDex.StationSetup;
using Xunit;

namespace Tests.AlignKernel
{
    public class CalculationTests
    {
        [Fact]
        public void OrientationAtKnownStationAcrossNorthStaysNearZero()
        {
            // station (1000, 2000, 100), orientation 0: the single orientations are +0.0002 and
            // -0.0002 rad, i.e. on either side of the 0/2π boundary; their mean is 0
            double e0 = 1000, n0 = 2000, h0 = 100, hi = 1.5;
            double[] bearings = { 0.5, 2.5 }, errors = { -0.0002, 0.0002 };
            MeasurementList list = new MeasurementList();
            for (int i = 0; i < 2; i++)
            {
                var target = new Point((i + 1).ToString(), e0 + 100 * Math.Sin(bearings[i]), n0 + 100 * Math.Cos(bearings[i]), h0 + hi);
                double hz = bearings[i] + errors[i];
                var obs = new Observation(target.PointNo, hz, Math.PI / 2, 100, 0);
                list.Add(new Measurement(obs, target, true, true, true));
            }
            StationingParameters parameters = new StationingParameters { SigmaHz = 0.3, SigmaCentering = 0.001 };

            StationResult result = TortaDex.StationSetup.Calculation.CalculateStation("S", list, new Point("S", e0, n0, h0), hi, 0.0,
                StationingMode.STATION_SUMMRY_WITHOUT_SCALE, parameters);

            Assert.Equal(0.0, Math.Atan2(Math.Sin(result.Orientation), Math.Cos(result.Orientation)), 6);
        }
    }
}
