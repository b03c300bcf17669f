using System;
using System.Collections.Generic;
using AlneLor.Data.StakeoutBook;
using Xunit;

namespace Tests.AlneLorDb
{
    public class StakeoutBookTests
    {
        [Fact]
        public void ReportAndEntriesAreStoredReadBackAndDeletedTogether()
        {
            using (var db = new TestDatabase(
                "CREATE TABLE stakeout_reports (id INTEGER PRIMARY KEY, name TEXT, title TEXT, project TEXT, trackname TEXT, section TEXT, " +
                "measurementdate INTEGER, reference TEXT, base TEXT, alignment TEXT, gradient TEXT, createdate INTEGER, trackhash TEXT, track INTEGER)",
                "CREATE TABLE stakeout_entries (id INTEGER PRIMARY KEY, reportid INTEGER REFERENCES stakeout_reports(id) ON DELETE CASCADE, " +
                "internalstation REAL, easting REAL, northing REAL, elevation REAL, pointname TEXT, description TEXT, code TEXT, distancetoaxis REAL, " +
                "startcurvature REAL, endcurvature REAL, heightdifferencegradient REAL, cant REAL, drift REAL, uplift REAL, cantdifference REAL, " +
                "heightstakeoutpoint REAL, heightgradient REAL, origin INTEGER, entryclass INTEGER, entrytype INTEGER, isactive INTEGER)"))
            {
                var report = new DbStakeoutBookReport(db.Context) { Name = "R1" };
                // DataAlreadyExists follows the stored rows: false before Insert, true right after
                // it.
                Assert.False(report.DataAlreadyExists());
                report.Insert();
                Assert.True(report.DataAlreadyExists());
                report.Title = "T";
                report.Update();

                // Report ties the entry to the report row through reportid, which is how
                // GetEntries finds it and how the cascade removes it.
                var entry = new FileSystemStakeoutBookEntry(db.Context, 0, StakeoutBookEntryOrigin.Stakeout, StakeoutBookEntryClass.Cant, StakeoutBookEntryType.UA)
                {
                    InternalStation = 120.5, Easting = 1.25, PointName = "S1", Code = "C", Drift = -0.004, HeightGradient = 3.5, IsActive = true, Report = report
                };
                entry.Insert();
                // Uplift is changed after Insert, so the read-back checks that Update writes the
                // second value.
                entry.Uplift = 0.002;
                entry.Update();

                StakeoutBookEntry read = Assert.Single(report.GetEntries());
                Assert.Equal(120.5, read.InternalStation);
                Assert.Equal("S1", read.PointName);
                Assert.Equal(-0.004, read.Drift);
                Assert.Equal(0.002, read.Uplift);
                Assert.Equal(3.5, read.HeightGradient);
                Assert.True(read.IsActive);
                Assert.Equal(StakeoutBookEntryOrigin.Stakeout, read.Origin);
                Assert.Equal(StakeoutBookEntryClass.Cant, read.Class);
                // The one type given at construction comes back as a one-element MergedTypes list.
                Assert.Equal(new List<StakeoutBookEntryType> { StakeoutBookEntryType.UA }, read.MergedTypes);

                // Deleting the report takes its entries along through the foreign key.
                int id = report.Id;
                report.Delete();
                // A new report object for the old id has no earlier state, so an empty list means
                // the rows are gone from the table.
                Assert.Empty(new DbStakeoutBookReport(db.Context, id).GetEntries());
            }
        }
    }
}
