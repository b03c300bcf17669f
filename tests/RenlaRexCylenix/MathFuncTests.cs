using System;
using System.IO;
using RenlaRex.Alignment;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class MathFuncTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void StationToCoordinatesAndBackOnATraFile()
        {
            // a straight of 100 m at 50 gon, then an arc of 50 m with radius 200 m
            File.WriteAllLines(_file, new[]
            {
                "//* test alignment",
                "G 0 1000 2000 50 100",
                "B 100 1070.71068 2070.71068 50 50 200",
            });
            TRSElem[] elements = MathFunc.ReadTra(_file);
            MathFunc.PruefeTRA(elements, 0.001, 0.001, 0.001);

            double y = 0, x = 0, t = 0, radius = 0;
            MathFunc.TraBerechnung(elements, 50, 0, 0, ref y, ref x, ref t, ref radius);
            // Halfway along the straight: 1000 + 50·0.707107 = 1035.35534.
            Assert.Equal(1035.35534, y, 4);
            Assert.Equal(2035.35534, x, 4);
            Assert.Equal(50, t, 6);

            // 120 lies 20 m into the arc, 1.5 to the side.
            MathFunc.TraBerechnung(elements, 120, 1.5, 0, ref y, ref x, ref t, ref radius);
            Assert.Equal(200, radius);
            double quer = 0, km = 0, riwi = 0;
            MathFunc.TraTransform(elements, y, x, 0.001, 10, ref quer, ref km, ref riwi, ref radius);
            Assert.Equal(120, km, 4);
            // Only the size of the lateral value is checked, not its side.
            Assert.Equal(1.5, Math.Abs(quer), 4);
        }

        [Fact]
        public void TraFileWithABadLineIsRefusedWithItsLineNumber()
        {
            File.WriteAllLines(_file, new[] { "G 0 1000 2000 50 100", "G 100 1070,7 x2070 50 100" });
            var ex = Assert.Throws<FormatException>(() => MathFunc.ReadTra(_file));
            Assert.Contains("Zeile 2", ex.Message);
        }
    }
}
