/*
 * Computes low-pass FIR coefficients by windowing a sinc sampled at taps centred on (NTabs-1)/2,
 * then scales them to sum to 1 so that a constant input passes unchanged.
 */
using System;
using System.Collections.Generic;

namespace RenlaRex.TrolleyList
{
	public class FirFilter
	{
		public enum FilterType
		{
			Rechteck,
			Bartlett,
			Hanning,
			Hamming
		}

		public static List<double> CalculateCoefficients(double sampleFrequency, double captureFrequency, int NTabs, FilterType typ)
		{
			// This is the cutoff as an angular frequency per sample. For example, sampleFrequency
			// 100 and captureFrequency 10 give 0.2π, so the centre tap is 0.2 before windowing.
			double omega = 6.2831853071795862 * captureFrequency / sampleFrequency;
			List<double> sincValues = new List<double>();
			List<double> windowValues = new List<double>();
			List<double> coefficients = new List<double>();
			for (int i = 0; i < NTabs; i++)
			{
				// Integer division centres odd tap counts, so 5 taps give offsets -2..2, while an
				// even count such as 4 gives -1..2.
				int offset = i - (NTabs - 1) / 2;
				// At offset 0 the sinc term uses its limit, omega/π, instead of dividing by zero.
				double sinc = ((offset == 0) ? (omega / System.Math.PI) : (System.Math.Sin(offset * omega) / offset / System.Math.PI));
				sincValues.Add(sinc);
				double window = 1.0;
				switch (typ)
				{
				// Rechteck and any other value use a flat window of 1.
				default:
					windowValues.Add(1.0);
					break;
				case FilterType.Bartlett:
					window = 1.0 - 2.0 * System.Math.Abs(offset) / NTabs;
					windowValues.Add(window);
					break;
				case FilterType.Hanning:
					window = 0.5 + 0.5 * System.Math.Cos(6.2831853071795862 * offset / NTabs);
					windowValues.Add(window);
					break;
				case FilterType.Hamming:
					window = 0.54 + 0.46 * System.Math.Cos(6.2831853071795862 * offset / NTabs);
					windowValues.Add(window);
					break;
				}
				coefficients.Add(sinc * window);
			}
			double sum = 0.0;
			foreach (double item in coefficients)
			{
				sum += item;
			}
			double scale = 1.0 / sum;
			for (int j = 0; j < coefficients.Count; j++)
			{
				coefficients[j] *= scale;
			}
			return coefficients;
		}
	}
}
