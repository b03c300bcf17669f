/*
 * Builds biquad band-pass coefficients from the sampling frequency, the centre frequency and the
 * quality factor. All coefficients are divided by a0 so that Denominator[0] is 1, and both
 * histories start at zero.
 */
using System;
using System.Text;

namespace Brimeto.Rw.Core.Filter.IIR
{
	public class IIRBandPassFilter : IIRFilterBase
	{
		public IIRBandPassFilter(double samplingFrequency, double centerFrequency, double quality)
		{
			if (centerFrequency > samplingFrequency / 2.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56533));
			}
			if (quality <= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56563));
			}
			double omega = 6.2831853071795862 * centerFrequency / samplingFrequency;
			double cosOmega = Math.Cos(omega);
			double alpha = Math.Sin(omega) / (2.0 * quality);
			double a0 = 1.0 + alpha;
			double a1 = -2.0 * cosOmega;
			double a2 = 1.0 - alpha;
			double b0 = alpha;
			double b1 = 0.0;
			// b0 + b1 + b2 = 0, so a constant input (DC) is blocked; for example, alpha - alpha =
			// 0.
			double b2 = -alpha;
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
