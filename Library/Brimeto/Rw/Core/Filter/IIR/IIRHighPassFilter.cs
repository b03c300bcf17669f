/*
 * Builds biquad high-pass coefficients from the sampling frequency, the corner frequency and the
 * quality factor. They are divided by a0 for IIRFilterBase, and the histories start at zero.
 */
using System;
using System.Text;

namespace Brimeto.Rw.Core.Filter.IIR
{
	public class IIRHighPassFilter : IIRFilterBase
	{
		public IIRHighPassFilter(double samplingFrequency, double cornerFrequency, double quality)
		{
			if (cornerFrequency > samplingFrequency / 2.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56327));
			}
			if (quality <= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56349));
			}
			double omega = 6.2831853071795862 * cornerFrequency / samplingFrequency;
			double cosOmega = Math.Cos(omega);
			double alpha = Math.Sin(omega) / (2.0 * quality);
			double a0 = 1.0 + alpha;
			double a1 = -2.0 * cosOmega;
			double a2 = 1.0 - alpha;
			double b0 = (1.0 + cosOmega) / 2.0;
			double b1 = -(1.0 + cosOmega);
			// The numerator sums to zero: (1+c)/2 - (1+c) + (1+c)/2 = 0. So the DC gain is 0 and a
			// constant input decays to zero output.
			double b2 = (1.0 + cosOmega) / 2.0;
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
