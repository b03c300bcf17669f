using System;
using System.IO;
using System.Linq;
using Brimeto.Rw.Cylenix.Core.Exports;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class ThirdRailTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void ThirdRailFileSavedTwiceLoadsBackWithOneHeader()
        {
            var time = new DateTime(2024, 5, 2, 8, 30, 15, 250);
            var file = new ExportThirdRail
            {
                new ExportThirdRail.DataRow(7, time, 100.5, "TR;1", 1.4351, 0.012, 0.7205, 0.1612, false),
                new ExportThirdRail.DataRow(8, time.AddSeconds(1), 102.0, "", 1.4349, 0.011, 0.7211, 0.1608, true),
            };
            file.Save(_file);
            file.Save(_file);

            var loaded = new ExportThirdRail();
            loaded.Load(_file, false);
            Assert.Equal(3, loaded.Comments.Count);
            Assert.StartsWith("ThirdRail - Version: 1.0.0.0", loaded.Comments[0]);
            var rows = loaded.Cast<ExportThirdRail.DataRow>().ToList();
            Assert.Equal(new[] { 100.5, 102.0 }, rows.Select(r => r.Station));
            Assert.Equal("TR;1", rows[0].Code);
            Assert.Equal(time, rows[0].Timestamp);
            Assert.Equal(0.7211, rows[1].Dq);
            Assert.True(rows[1].Manual);
        }

        [Fact]
        public void UnknownRowTypeStopsTheLoad()
        {
            File.WriteAllText(_file, "#ThirdRail - Version: 1.0.0.0\r\n5;2024-05-02 08:30:15;1\r\n");
            Assert.Throws<NotSupportedException>(() => new ExportThirdRail().Load(_file, false));
        }
    }
}
