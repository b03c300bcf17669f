/*
 * Builds biquad low-pass coefficients from the sampling frequency, the corner frequency and the
 * quality factor. They are divided by a0 for IIRFilterBase, and the histories start at zero.
 */
using System;
using System.Text;

namespace Brimeto.Rw.Core.Filter.IIR
{
	public class IIRLowPassFilter : IIRFilterBase
	{
		public IIRLowPassFilter(double samplingFrequency, double cornerFrequency, double quality)
		{
			if (cornerFrequency > samplingFrequency / 2.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56369));
			}
			if (quality <= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56399));
			}
			double omega = 6.2831853071795862 * cornerFrequency / samplingFrequency;
			double cosOmega = Math.Cos(omega);
			double alpha = Math.Sin(omega) / (2.0 * quality);
			double a0 = 1.0 + alpha;
			double a1 = -2.0 * cosOmega;
			double a2 = 1.0 - alpha;
			double b0 = (1.0 - cosOmega) / 2.0;
			double b1 = 1.0 - cosOmega;
			// DC gain is (b0+b1+b2)/(a0+a1+a2) = 2(1-c)/(2-2c) = 1. At the Nyquist frequency, b0 -
			// b1 + b2 = 0, so that gain is 0.
			double b2 = (1.0 - cosOmega) / 2.0;
			Denominator = new double[3]
			{
				1.0,
				a1 / a0,
				a2 / a0
			};
			Numerator = new double[3]
			{
				b0 / a0,
				b1 / a0,
				b2 / a0
			};
			InputHistory = new double[2];
			OutputHistory = new double[2];
		}
	}
}
