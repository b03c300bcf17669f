using System;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Cylenix.Core.FileFormats;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class GcvFileTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void PointsWrittenAsGcvAndGc2ReadBack()
        {
            // The second row holds a ';' and quotes, to check that GC2 writing escapes them.
            var gcv = new GCVFile
            {
                new GCVRow(PointType.AUTO, "P1", "KM", 1200, 100.25, Angle.FromRad(0.0125), 1.4352),
                new GCVRow(PointType.MANUAL, "P;2", "SW \"A\"", 1260, 101.5, Angle.FromRad(-0.003), 1.4349),
            };
            gcv.SaveAsGC2(_file);
            // The same reader takes both formats.
            GCVFile gc2 = GCVFile.FromFile(_file);
            Assert.Equal(new[] { "P1", "P;2" }, gc2.Select(r => r.PointName));
            Assert.Equal("SW \"A\"", gc2[1].PointCode);
            Assert.Equal(PointType.MANUAL, gc2[1].PointType);
            Assert.Equal(-0.003, gc2[1].Inclination.Rad, 9);

            // Overwrites the same file in GCV format, which does not keep the point name, so the
            // name reads back empty.
            gcv.SaveAsGCV(_file);
            GCVFile read = GCVFile.FromFile(_file);
            Assert.Equal(2, read.Count);
            Assert.Equal(string.Empty, read[0].PointName);
            Assert.Equal(1200, read[0].UpTime);
            Assert.Equal(100.25, read[0].Chainage);
            Assert.Equal(1.4352, read[0].Gauge);
        }

        [Fact]
        public void RowWithAnUnknownFieldCountIsRefused()
        {
            // Four fields match no known row layout.
            File.WriteAllText(_file, "#GCV" + Environment.NewLine + "0;KM;1200;100.25" + Environment.NewLine);
            Assert.Throws<NotSupportedException>(() => GCVFile.FromFile(_file));
        }
    }
}
