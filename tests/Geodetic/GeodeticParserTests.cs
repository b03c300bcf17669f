/*
 * Checks the zone, system and datum parsers, which enumerate span answers in which '|' ends each
 * item and '.' separates fields. An item must be terminated to be read, and a field that is empty
 * or not numeric throws InvalidDataException. System and datum items reach the coordinate engine
 * through GetZones or during enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.CsdManagementWrapper;
using Brimeto.Rw.WELTAREL.Database.Internal;
using Brimeto.Rw.WELTAREL.Exceptions;
using Xunit;

namespace Tests.Geodetic
{
    // Database answer strings in the parsers' documented format, items split by '|' and fields by '.'.
    public class GeodeticParserTests
    {
        private static List<string> Zones(string source)
        {
            var names = new List<string>();
            // Each parsed zone carries the system name given to the constructor, so the names come
            // out as "Germany/<zone>".
            foreach (var zone in new GeodeticZoneParser("Germany", '|', '.', source.AsSpan()))
                names.Add(zone.SystemName + "/" + zone.ZoneName);
            return names;
        }

        /// <summary>
        /// An item without a closing '|' is dropped rather than read, and empty input gives no
        /// zones.
        /// </summary>
        [Theory]
        [InlineData("6.Zone 32|6.Zone 33|", "Germany/Zone 32,Germany/Zone 33")]
        [InlineData("6.Zone 32|6.Zone 33", "Germany/Zone 32")]
        [InlineData("", "")]
        public void ZoneParserReadsEachTerminatedItem(string source, string expected)
        {
            Assert.Equal(expected, string.Join(",", Zones(source)));
        }

        [Theory]
        [InlineData("6.|")]
        [InlineData(".Zone 32|")]
        [InlineData("6|")]
        public void ZoneParserRejectsMalformedItems(string source)
        {
            Assert.Throws<InvalidDataException>(() => Zones(source));
        }

        [Fact]
        public void SystemsParserNamesEachSystemAndAsksTheEngineForItsZones()
        {
            var names = new List<string>();
            foreach (var system in new GeodeticSystemsParser('|', '.', "7.Germany|5.Italy|".AsSpan()))
            {
                names.Add(system.Name);
                // GetZones(true) asks the engine for this system's zones, and here it returns
                // none.
                Assert.Empty(system.GetZones(true)); // the stand-in engine lists no zones
            }
            Assert.Equal(new[] { "Germany", "Italy" }, names);
        }

        [Fact]
        public void DatumParserLooksUpEachIdInTheEngine()
        {
            var e = Assert.Throws<CoordinateSystemManagerException>(() =>
            {
                // Enumerating a well-formed datum item already triggers the engine lookup, which
                // fails with CSM_E_NOTFOUND.
                foreach (var datum in new GeodeticDatumParser('|', '.', "12.ETRS89.3.4258.4258.ETRS89|".AsSpan())) { }
            });
            Assert.Equal(csmErrorCode.CSM_E_NOTFOUND, e.ErrorCode);
        }

        [Theory]
        [InlineData("x.ETRS89|")]
        [InlineData("12.|")]
        public void DatumParserRejectsABadId(string source)
        {
            Assert.Throws<InvalidDataException>(() =>
            {
                foreach (var datum in new GeodeticDatumParser('|', '.', source.AsSpan())) { }
            });
        }
    }
}
