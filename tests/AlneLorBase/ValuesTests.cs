using AlneLor.TalvoDor.Constants;
using Xunit;

namespace Tests.AlneLorBase
{
    public class ValuesTests
    {
        /// <summary>
        /// A difference of 1e-12 matches and one of 1e-4 does not. Unlike ==, two NaN values count
        /// as equal.
        /// </summary>
        [Theory]
        [InlineData(1.0, 1.0 + 1e-12, true)]
        [InlineData(1.0, 1.0001, false)]
        [InlineData(double.NaN, double.NaN, true)]
        [InlineData(double.NaN, 1.0, false)]
        [InlineData(1e8, 1e8, true)]
        public void IsEqualIsTolerantAndTreatsTwoNanAsEqual(double a, double b, bool expected)
        {
            Assert.Equal(expected, Values.IsEqual(a, b));
        }

        [Fact]
        public void IsEqualTakesTheCallersTolerance()
        {
            // The calibration comparison of TrolleyCalibration.IsClone: 1e-5 lets 1.000004 and 1.000012 match.
            Assert.True(Values.IsEqual(1.000004, 1.000012, 1e-5));
            Assert.False(Values.IsEqual(1.000004, 1.000012));
        }

        /// <summary>
        /// RealValue turns both NaN and the 1e8 unset marker into 0, but IsNan is true only for
        /// NaN. Other values pass through unchanged.
        /// </summary>
        [Theory]
        [InlineData(double.NaN, true, 0.0)]
        [InlineData(1e8, false, 0.0)]
        [InlineData(-2.5, false, -2.5)]
        public void IsNanAndRealValue(double value, bool isNan, double realValue)
        {
            Assert.Equal(isNan, Values.IsNan(value));
            Assert.Equal(realValue, Values.RealValue(value));
        }
    }
}
