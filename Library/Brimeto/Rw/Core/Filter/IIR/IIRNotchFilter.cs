/*
 * Builds biquad notch coefficients from the sampling frequency, the centre frequency and the
 * quality factor. They are divided by a0 for IIRFilterBase, and the histories start at zero.
 */
using System;

namespace Brimeto.Rw.Core.Filter.IIR
{
	public class IIRNotchFilter : IIRFilterBase
	{
		public IIRNotchFilter(double samplingFrequency, double centerFrequency, double quality)
		{
			if (centerFrequency > samplingFrequency / 2.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56419));
			}
			if (quality <= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56441));
			}
			double omega = 6.2831853071795862 * centerFrequency / samplingFrequency;
			double cosOmega = Math.Cos(omega);
			double alpha = Math.Sin(omega) / (2.0 * quality);
			double a0 = 1.0 + alpha;
			double a1 = -2.0 * cosOmega;
			double a2 = 1.0 - alpha;
			double b0 = 1.0;
			double b1 = -2.0 * cosOmega;
			// The numerator 1 - 2cos(omega)z^-1 + z^-2 has its zeros at e^(±j·omega), which
			// removes the centre frequency. DC gain is (2-2c)/(2-2c) = 1.
			double b2 = 1.0;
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
