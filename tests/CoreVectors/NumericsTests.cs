using System;
using System.Linq;
using Brimeto.Rw.Core.Filter.IIR;
using Brimeto.Rw.Core.Utils;
using Xunit;

namespace Tests.CoreVectors
{
    public class NumericsTests
    {
        // fs = 4 Hz, corner 1 Hz, Q = 1/sqrt(2): cos(omega) = 0, alpha = sqrt(2)/2, so
        // b0 = b2 = 1 - sqrt(2)/2, b1 = 2 - sqrt(2), a1 = 0, a2 = 3 - 2 sqrt(2) (all over a0).
        [Fact]
        public void LowPassStepResponseMatchesTheHandWorkedBiquad()
        {
            var filter = new IIRLowPassFilter(4, 1, 1 / Math.Sqrt(2));
            double b0 = 1 - Math.Sqrt(2) / 2, a2 = 3 - 2 * Math.Sqrt(2);

            Assert.Equal(b0, filter.Filter(1), 12);
            Assert.Equal(3 * b0, filter.Filter(1), 12);
            Assert.Equal(4 * b0 - a2 * b0, filter.Filter(1), 12);
            double last = 0;
            for (int i = 0; i < 100; i++) last = filter.Filter(1);
            Assert.Equal(1.0, last, 9);
            Assert.Throws<ArgumentException>(() => new IIRLowPassFilter(4, 2.5, 1));
        }

        // cos(2 pi n / 4) over four complex samples puts 4/2 into bins 1 and 3; with the
        // default 1/sqrt(N) scaling that is 1, and the inverse gives the signal back.
        [Fact]
        public void FftOfACosineHitsItsBinsAndInvertsBack()
        {
            var data = new double[] { 1, 0, 0, 0, -1, 0, 0, 0 };
            var fourier = new Fourier();

            fourier.Fft(data, true);
            Assert.Equal(new double[] { 0, 0, 1, 0, 0, 0, 1, 0 }, data.Select(v => Math.Round(v, 12) + 0.0));

            fourier.Fft(data, false);
            Assert.Equal(new double[] { 1, 0, 0, 0, -1, 0, 0, 0 }, data.Select(v => Math.Round(v, 12) + 0.0));
            Assert.Throws<ArgumentException>(() => fourier.Fft(new double[6], true));
        }
    }
}
