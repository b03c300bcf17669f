using System;
using AlneLor;
using AlneLor.Data.Transformation;
using Xunit;

namespace Tests.AlneLorDb
{
    public class TrafoJobRecordTests
    {
        // A transformation job is created, listed with its values and option flags, and an option
        // changed on it is read back.
        [Fact]
        public void AJobIsStoredListedAndKeepsItsOptions()
        {
            using (var db = new TestDatabase("CREATE TABLE Job (xOFD_ID INTEGER PRIMARY KEY, xOFD_NAME TEXT, xOFD_MEASUREMENTSPLINETRACKID INTEGER, " +
                "xOFD_REFERENCETRACKID INTEGER, xOFD_REFPOINTLISTID INTEGER, xOFD_REFPOINTSCHAINAGEID INTEGER, xOFD_RASTERWIDTH REAL, xOFD_STARTCHAINAGE REAL, " +
                "xOFD_ENDCHAINAGE REAL, xOFD_RAILHEADWIDTH REAL, xOFD_GRIDINTERPOLATIONMETHOD INTEGER, xOFD_GUID TEXT, xOFD_TIMESTAMP INTEGER, xOFD_OPTION INTEGER)"))
            {
                var data = new DbTrafoData(db.Context, false);
                TrafoJob job = data.CreateTrafoJob();
                // The two booleans after the interpolation method come back as
                // UseBackEdgeToBackEdgeCalculation true and UseHRefMeasData false; the table's
                // only column for them is xOFD_OPTION.
                job.Init("J1", null, null, null, null, 0.5, 100, 200, 0.07, TrafoGridInterpolationMethod.NoGrid, true, false, "g-1", new DateTime(2024, 5, 6, 7, 8, 9));

                TrafoJob read = Assert.Single(data.GetTrafoJobList());
                Assert.Equal("J1", read.Name);
                Assert.Equal("g-1", read.Guid);
                Assert.Equal(0.5, read.RasterWidth);
                Assert.Equal(200, read.EndChainage);
                Assert.Equal(TrafoGridInterpolationMethod.NoGrid, read.GridInterpolationMethod);
                Assert.True(read.UseBackEdgeToBackEdgeCalculation);
                Assert.False(read.UseHRefMeasData);

                // Setting one option flag must leave the other as it was, and the change reaches
                // the row without a save call.
                read.UseHRefMeasData = true;
                read = Assert.Single(data.GetTrafoJobList());
                Assert.True(read.UseBackEdgeToBackEdgeCalculation);
                Assert.True(read.UseHRefMeasData);
            }
        }
    }
}
