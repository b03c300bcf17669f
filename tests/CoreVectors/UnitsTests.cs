/*
 * Checks angle conversion, parsing and display, metre and millimetre handling through
 * UnitDisplayStyle, German station text round trips, and the type converter registered for Angle.
 */
using System.Globalization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Xunit;

namespace Tests.CoreVectors
{
    public class UnitsTests
    {
        // 100 gon = 90 degrees, shown in degree-minute-second form and in a unit display style.
        [Fact]
        public void AngleAndDistanceConversionAndDisplay()
        {
            Angle angle = Angle.FromGon(100.5);

            // 100.5 gon times 0.9 gives 90.45 degrees. Its 0.45 degree fraction is 27 minutes, as
            // the DMS text shows.
            Assert.Equal(90.45, angle.Deg, 12);
            Assert.Equal("90d 27'", angle.ToDMS(0, CultureInfo.InvariantCulture));
            Assert.Equal(1.5, 1500.0.Convert(Unit.Millimeter, Unit.Meter), 12);
            // The value passed in is in metres and is shown in the style's millimetres with one
            // decimal.
            Assert.Equal("1500.0 mm", new UnitDisplayStyle(Unit.Millimeter, 1).FormatWithUnit(1.5, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// "-10 30" gives -10.5, so the sign also covers the minutes. 10d 30' 36" is 10 + 0.5 +
        /// 0.01 = 10.51, and 50 gon is 45 degrees.
        /// </summary>
        [Theory]
        [InlineData("-10 30", -10.5)]
        [InlineData("10d 30' 36\"", 10.51)]
        [InlineData("12.5deg", 12.5)]
        [InlineData("50gon", 45)]
        public void AnglesParse(string text, double expectedDeg)
        {
            Assert.True(Angle.TryParse(text, out Angle angle));
            Assert.Equal(expectedDeg, angle.Deg, 10);
        }

        [Theory]
        [InlineData("10 75")]
        [InlineData("12.5")]
        public void BadMinutesAndBareNumbersWithoutAngleUnitFail(string text)
        {
            // A minutes field of 75 is out of range, and a lone number has no angle unit. Either
            // failure still leaves the out angle undefined.
            Assert.False(Angle.TryParse(text, out Angle angle));
            Assert.True(angle.IsUndefined);
        }

        // A unit typed after the number wins over the display unit, and a comma is a decimal
        // point.
        [Theory]
        [InlineData("1500 mm", 1.5)]
        [InlineData("2,5", 2.5)]
        public void DisplayStyleParsesTheTypedUnitAndADecimalComma(string text, double expectedMeters)
        {
            // The style's unit is metres, so "1500 mm" is converted to 1.5.
            Assert.Equal(expectedMeters, new UnitDisplayStyle(Unit.Meter, 3).Parse(text), 12);
        }

        // What the German station formatter writes ("12.3 + 45.68", "1.0 + 250.00" in overlength,
        // "-1.2 + -34.50") parses back to the same station.
        [Theory]
        [InlineData(12345.68, false)]
        [InlineData(1250, true)]
        [InlineData(-1234.5, false)]
        public void GermanStationRoundTrips(double value, bool isOverlength)
        {
            var station = new Station(value, isOverlength);
            string text = station.Format(GlobalStationFormat.Germany, new UnitDisplayStyle(Unit.Meter, 2), CultureInfo.InvariantCulture);

            Assert.True(Station.TryParse(text, GlobalStationFormat.Germany, Unit.Meter, out Station parsed));
            // Station equality must hold after the text round trip, including the overlength flag.
            Assert.Equal(station, parsed);
        }

        [Fact]
        public void AngleConverterRoundTripsDegrees()
        {
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Angle));
            var text = converter.ConvertToInvariantString(Angle.FromDeg(12.5));

            // Degrees are written with a "deg" suffix, which the same converter parses back.
            Assert.Equal("12.5deg", text);
            Assert.Equal(12.5, ((Angle)converter.ConvertFromInvariantString(text)).Deg, 12);
        }
    }
}
