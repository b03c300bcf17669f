using System.Linq;
using AlneLor;
using AlneLor.Data.Common.GO;
using AlneLor.Data.Common.Mem;
using AlneLor.Error;
using Xunit;

namespace Tests.AlneLorBase
{
    public class CantCheckTests
    {
        private static MemCantElemList CheckedList(params double[][] elements)
        {
            var cant = new MemCant();
            cant.Init("cant");
            foreach (double[] e in elements)
                new AlneLor.Data.Common.Mem.MemCantElement().Init(cant, e[0], -0.75, e[1], 0.75, e[2], 80.0, (RampType)(int)e[3]);
            var list = new MemCantElemList();
            Assert.True(list.ExtractFromDataBase(cant.Elements));
            list.CheckAll();
            return list;
        }

        [Fact]
        public void CheckAllReportsAGapTooShortForTheCantRamp()
        {
            // 0.05 m of cant over 2 m is 25 promille, above the 10 promille limit.
            MemCantElemList list = CheckedList(new[] { 0.0, 0.0, 0.0, 0.0 }, new[] { 2.0, 0.05, 0.0, 0.0 });
            IError error = Assert.Single(list.Errors);
            Assert.Equal(-7, error.ErrorCode);
            Assert.Equal(1, error.LineIndex);
            Assert.Equal(ErrorStatus.Unacceptable, list.Get(1).Status);
        }

        [Theory]
        [InlineData(10.0, 0.31, -2)]  // cant above the 0.3 m limit
        [InlineData(0.0005, 0.0, -3)] // the same chainage twice
        [InlineData(-10.0, 0.0, -4)]  // chainage going back
        [InlineData(0.5, 0.0, -5)]    // spacing under 1 m: a warning
        public void CheckAllReportsEachRuleWithItsCode(double chainage, double leftCant, int code)
        {
            MemCantElemList list = CheckedList(new[] { 0.0, 0.0, 0.0, 1.0 }, new[] { chainage, leftCant, 0.0, 1.0 });
            Assert.Contains(list.Errors, e => e.ErrorCode == code && e.LineIndex == 1);
            Assert.Equal(code == -5, list.Errors.All(e => e.Type == ErrorMsgType.WARNING));
        }

        [Fact]
        public void EvenRampThatIsNotConstIsReportedOnTheElementBefore()
        {
            MemCantElemList list = CheckedList(new[] { 0.0, 0.05, 0.0, 0.0 }, new[] { 50.0, 0.05, 0.0, 0.0 });
            IError error = Assert.Single(list.Errors);
            Assert.Equal(-10, error.ErrorCode);
            Assert.Equal(0, error.LineIndex);
        }

        [Fact]
        public void ToStringWritesEachValueAsOneField()
        {
            var element = new AlneLor.Data.Common.GO.MemCantElement(12.5, -0.75, 0.0125, 0.75, 0.0, 80.0, RampType.LINEAR, ErrorStatus.Normal);
            Assert.Equal(new[] { "12.50", "-0.7500", "0.0125", "0.7500", "0.0000", "0", "1" },
                element.ToString().Split(',').Select(f => f.Trim()).ToArray());
        }
    }
}
