/*
 * Checks station conversion, lookup and formatting on a chainage line with one station equation
 * over a straight 100 m polyline. The equation comes in two kinds: an overlength, where labels run
 * back so some occur twice, and a void, where labels skip ahead. Tests convert between internal
 * and global stations, list the global stations a label can name, format overlength stations in
 * metres and feet, and refuse labels with no position.
 */
using System;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreTrack
{
    public class ChainageTests
    {
        /// <summary>
        /// The line has 11 points 10 m apart along x, from 0 to 100 m.
        /// </summary>
        private static readonly Point3D[] Line = Enumerable.Range(0, 11).Select(i => new Point3D(10 * i, 0, 0)).ToArray();

        // Labels 1000..1200, then back by 5 (an overlength: 1200..1205 run twice), then on to 1400.
        private static ChainageLine Overlength() => new ChainageLine(Line, new[] { 1000d, 1200, 1400 }, new[] { 0d, 5, 0 });

        // Labels 1000..1195, then ahead by 5 (a void: 1195..1200 are skipped), then on to 1400.
        private static ChainageLine Void() => new ChainageLine(Line, new[] { 1000d, 1200, 1400 }, new[] { 0d, -5, 0 });

        [Fact]
        public void GlobalAndInternalStationAcrossAnEquation()
        {
            // In the void, internal 1200 maps to global 1205, and the internal end becomes 1400 −
            // 5 = 1395.
            ChainageLine line = Void();
            Assert.True(line.HasStationEquations);
            // Before the equation, internal and global stations are equal.
            Assert.Equal(1190, line.ConvertInternalToGlobalStation(1190, false).Value, 6);
            Assert.Equal(1205, line.ConvertInternalToGlobalStation(1200, false).Value, 6);
            Assert.Equal(1200, line.ConvertGlobalToInternalStation(new Station(1205), false), 6);
            Assert.Equal(1395, line.InternalEndStation, 6);
        }

        [Fact]
        public void OverlengthLabelsOccurTwice()
        {
            ChainageLine line = Overlength();
            // Internal 1203 and 1208 both carry label 1203, since 1208 − 5 = 1203. Only the first
            // is flagged as the overlength occurrence.
            Station first = line.ConvertInternalToGlobalStation(1203, false);
            Station second = line.ConvertInternalToGlobalStation(1208, false);
            Assert.True(first.IsOverlength);
            Assert.False(second.IsOverlength);
            Assert.Equal(first.Value, second.Value, 6);
            Assert.Equal(new[] { true, false }, line.GetPossibleGlobalStations(1203).Select(s => s.IsOverlength));
            // Label 1300 lies beyond the doubled range, so it names one station only.
            Assert.Single(line.GetPossibleGlobalStations(1300));
            Assert.True(line.GetStationInterval(first).IsOverlengthRegion);
            // The overlength flag selects which occurrence to convert back, here the first one at
            // internal 1203.
            Assert.Equal(1203, line.ConvertGlobalToInternalStation(first, false), 6);
        }

        // Formatting rounds an overlength station to the display decimals without reaching the equation.
        [Theory]
        [InlineData(GlobalStationFormat.Germany, " + 204.999")]
        [InlineData(GlobalStationFormat.Scandinavia, " + 1204.999")]
        public void OverlengthStationIsNotRoundedOntoTheEquation(GlobalStationFormat format, string expectedEnd)
        {
            // Plain rounding to 3 decimals would turn 1204.99996 into 1205.000, the equation value
            // itself. The expected texts stop at 204.999 and 1204.999 instead.
            var station = new Station(1204.99996, true, new ChainageLine(Line, new[] { 1100d, 1200, 1300 }, new[] { 0d, 5, 0 }));
            string text = station.Format(format, new UnitDisplayStyle(Unit.Meter, 3), CultureInfo.InvariantCulture);
            Assert.EndsWith(expectedEnd, text);
        }

        // 1190 m, just before the overlength, shown in feet takes the overlength split as it
        // does in metres ("1.0 + 190", "0 + 1190").
        [Theory]
        [InlineData(GlobalStationFormat.Germany, "3.8 + 104.20")]
        [InlineData(GlobalStationFormat.Scandinavia, "2 + 1904.20")]
        public void StationBeforeAnOverlengthInFeetTakesTheOverlengthSplit(GlobalStationFormat format, string expected)
        {
            // 1190 m / 0.3048 ≈ 3904.20 ft. The German split gives 3800 + 104.20 and the
            // Scandinavian split gives 2000 + 1904.20.
            var station = new Station(1190, false, Overlength());
            Assert.Equal(expected, station.Format(format, new UnitDisplayStyle(Unit.Foot, 2), CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData(1197)] // in the void of the equation
        [InlineData(1500)] // beyond the end
        public void StationWithoutPositionIsRefused(double value)
        {
            ChainageLine line = Void();
            // ThrowsAny also accepts types derived from ArgumentException. Label 1500 lies past
            // the line's global end of 1400.
            Assert.ThrowsAny<ArgumentException>(() => line.ConvertGlobalToInternalStation(new Station(value), false));
            Assert.Empty(line.GetPossibleGlobalStations(value));
        }
    }
}
