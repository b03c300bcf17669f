using AlneLor;
using Tests.AlneLorDb;
using Xunit;

namespace Tests.AlneLorReport
{
    /// <summary>
    /// A Ril 883.8100 section (TrackSection) on a SQLite file holding its table, made in plain SQL.
    /// </summary>
    public class TrackSectionTests
    {
        // A section is created, its CalcAll flag changed, and it is loaded back by id.
        [Fact]
        public void ASectionIsStoredChangedAndLoadedBack()
        {
            using (var db = new TestDatabase("CREATE TABLE Ril8838100 (Id INTEGER PRIMARY KEY, Name TEXT, DataSource TEXT, SleeperDistance REAL, " +
                "StartChainage REAL, EndChainage REAL, DesignSpeed REAL, Radius REAL, GaugeTrackType INTEGER NOT NULL, SplineTrackIndex INTEGER)"))
            {
                var section = new TrackSection(db.Context, false);
                section.Init(" S1 ", 100, 250.5, false, 0.6, 160, 1200, Ril8838100GaugeTrackType.SideTrack);
                section.CalcAll = true;

                TrackSection read = TrackSection.Load(section.Id, db.Context, false);
                Assert.Equal("S1", read.Name);
                Assert.Equal(250.5, read.EndChainage);
                Assert.Equal(0.6, read.SleeperDistance);
                Assert.Equal(Ril8838100GaugeTrackType.SideTrack, read.GaugeTrackType);
                Assert.True(read.CalcAll);
            }
        }
    }
}
