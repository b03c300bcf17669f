using System.IO;
using System.Linq;
using Brimeto.Rw.WELTAREL.Database;
using Brimeto.Rw.WELTAREL.Exceptions;
using Xunit;

namespace Tests.Geodetic
{
    // The code looks for its data under the written-in path C:\ProgramData\Brimeto\GeoData; on this
    // machine that is a folder of that literal name under the current directory, which these tests make and remove.
    public class CoordinateSystemDatabaseTests
    {
        private const string GeoData = @"C:\ProgramData\Brimeto\GeoData";

        [Fact]
        public void GetSingletonWithoutDataFileThrowsNotInstalled()
        {
            if (Directory.Exists(GeoData)) Directory.Delete(GeoData, true);
            Assert.False(CoordinateSystemDatabase.IsInstalled);
            var e = Assert.Throws<CoordinateSystemDatabaseNotInstalledException>(() => CoordinateSystemDatabase.GetSingleton(true));
            Assert.Equal(Path.Combine(GeoData, "CoordSystemDatabase.xml"), e.FileName);
        }

        [Theory]
        [InlineData("current.csdx")]
        [InlineData("CoordSystemDatabase.xml")]
        public void WithDataFileSearchesReachTheEngine(string fileName)
        {
            Directory.CreateDirectory(GeoData);
            try
            {
                File.WriteAllText(Path.Combine(GeoData, fileName), "<CoordinateSystemDatabase />");
                var database = CoordinateSystemDatabase.GetSingleton(true);

                // The stand-in engine holds no records: it finds no EPSG code and lists no zone groups.
                Assert.Null(database.SearchByEpsg(25832));
                var e = Assert.Throws<CoordinateSystemManagerException>(() => database.SearchByText("UTM").ToList());
                Assert.Equal(Brimeto.CsdManagementWrapper.csmErrorCode.csmErrorCode_Failed, e.ErrorCode);
                Assert.Empty(database.SearchByText(""));
            }
            finally
            {
                Directory.Delete(GeoData, true);
            }
        }
    }
}
