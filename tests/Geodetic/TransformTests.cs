/*
 * Checks the coordinate transformer's failure reporting, argument checks for Csib from base64, and
 * map link text built from radian coordinates. The Google link writes degrees, minutes and seconds
 * to one decimal, and a rounded 60 seconds carries upward.
 */
using System;
using Brimeto.GeodeticXWrapper;
using Brimeto.Rw.WELTAREL.CoordinateSystems;
using Brimeto.Rw.WELTAREL.Transforms;
using Xunit;

namespace Tests.Geodetic
{
    public class TransformTests
    {
        // The stand-in engine builds a transformer that refuses every transformation.
        [Fact]
        public void TryReturnsFalseWhenTheEngineRefuses()
        {
            using var transformer = GeodeticCoordinateTransformer.Create(Csib.Create(new byte[] { 1, 2, 3, 4 }));
            // rc converts to false and carries the engine's error code, and the out coordinate is
            // left at its default.
            var rc = transformer.TryGridToGlobal(new GeodeticCoordinateENE(5334000, 690000, 520), out GeodeticCoordinateLLH global);
            Assert.False(rc);
            Assert.Equal(geoErrorCode.gecTransformNotInit, rc.Code);
            Assert.Equal(default, global);
        }

        [Theory]
        [InlineData(null, typeof(ArgumentNullException))]
        [InlineData("  ", typeof(ArgumentException))]
        [InlineData("not base64!", typeof(FormatException))]
        public void CsibFromBadBase64Throws(string base64, Type expected)
        {
            // IsType requires the exact type, so null, blank text and invalid base64 each map to
            // their own exception.
            Assert.IsType(expected, Record.Exception(() => Csib.Create(base64)));
        }

        // 48.137154° N, 11.576124° E given in radians.
        [Fact]
        public void MapLinksPointAtTheGivenPlace()
        {
            var llh = new GeodeticCoordinateLLH(48.137154 * Math.PI / 180, 11.576124 * Math.PI / 180, 520);
            Assert.Equal("https://www.openstreetmap.org/?mlat=48.137154&mlon=11.576124#map=19/48.137154/11.576124",
                MapLinks.OpenStreetMap(llh).OriginalString);
            // 0.137154 degrees is 8.22924 minutes, and 0.22924 minutes is 13.75 seconds, which
            // rounds to 13.8.
            Assert.Equal("https://www.google.de/maps/place/48°8'13.8\"+11°34'34.0\"", MapLinks.GoogleMaps(llh).OriginalString);
        }

        [Fact]
        public void GoogleMapsCarriesRoundedSecondsIntoDegrees()
        {
            // 12.99999 degrees is 12 degrees 59 minutes 59.964 seconds. Rounded to 60.0 seconds,
            // this carries into 13 degrees.
            Assert.Equal("https://www.google.de/maps/place/13°0'0.0\"+1°0'0.0\"",
                MapLinks.GoogleMaps(12.99999 * Math.PI / 180, Math.PI / 180).OriginalString);
            // 0.1 rad is about 5.7296 degrees, or 5 degrees 43 minutes 46.5 seconds, and the minus
            // sign is written only on the degrees.
            Assert.Equal("https://www.google.de/maps/place/-5°43'46.5\"+5°43'46.5\"",
                MapLinks.GoogleMaps(-0.1, 0.1).OriginalString);
        }
    }
}
