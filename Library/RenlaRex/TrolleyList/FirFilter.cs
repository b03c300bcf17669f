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

		/// <summary>
		/// Windowed-sinc low-pass design; returns NTabs coefficients normalised to sum 1 so a
		/// constant input passes unchanged.
		/// </summary>
		public static List<double> CalculateCoefficients(double sampleFrequency, double captureFrequency, int NTabs, FilterType typ)
		{
			// Angular cut-off in radians per sample, 2π·fc/fs; e.g. fc 5, fs 100 gives about
			// 0.314.
			double num = 6.2831853071795862 * captureFrequency / sampleFrequency;
			List<double> list = new List<double>();
			List<double> list2 = new List<double>();
			List<double> list3 = new List<double>();
			for (int i = 0; i < NTabs; i++)
			{
				// Centres the taps on zero; with an even NTabs the centre falls half a tap early.
				int num2 = i - (NTabs - 1) / 2;
				// At offset 0 the sinc limit ω/π is used to avoid dividing by zero.
				double num3 = ((num2 == 0) ? (num / System.Math.PI) : (System.Math.Sin(num2 * num) / num2 / System.Math.PI));
				list.Add(num3);
				double num4 = 1.0;
				switch (typ)
				{
				// Rechteck and any unknown type use a rectangular window of all ones.
				default:
					list2.Add(1.0);
					break;
				case FilterType.Bartlett:
					num4 = 1.0 - 2.0 * System.Math.Abs(num2) / NTabs;
					list2.Add(num4);
					break;
				case FilterType.Hanning:
					num4 = 0.5 + 0.5 * System.Math.Cos(6.2831853071795862 * num2 / NTabs);
					list2.Add(num4);
					break;
				case FilterType.Hamming:
					num4 = 0.54 + 0.46 * System.Math.Cos(6.2831853071795862 * num2 / NTabs);
					list2.Add(num4);
					break;
				}
				list3.Add(num3 * num4);
			}
			double num5 = 0.0;
			foreach (double item in list3)
			{
				num5 += item;
			}
			// Normalisation; a tap sum of zero gives infinite coefficients.
			double num6 = 1.0 / num5;
			for (int j = 0; j < list3.Count; j++)
			{
				list3[j] *= num6;
			}
			return list3;
		}
	}
}
