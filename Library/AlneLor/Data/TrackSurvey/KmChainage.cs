/*
 * Holds a chainage as a major part in whole hundreds plus a minor remainder, with NaN in either
 * part meaning invalid, and orders and compares such values.
 */
using System;
using System.Globalization;

namespace AlneLor.Data.TrackSurvey
{
	public class KmChainage
	{
		public double ChainageMajor { get; private set; } = Double.NaN;

		public double ChainageMinor { get; private set; } = Double.NaN;

		public double Combined => this.ChainageMajor + this.ChainageMinor;

		public string Text => string.Format(CultureInfo.InvariantCulture, "{0:0.000}{1:00.00}", this.ChainageMajor / 1000.0, this.ChainageMinor);

		public bool IsValid => !Double.IsNaN(this.ChainageMajor) && !Double.IsNaN(this.ChainageMinor);

		public static KmChainage Invalid => new KmChainage(Double.NaN, Double.NaN);

		public KmChainage(double chainageMajor, double chainageMinor)
		{
			this.ChainageMajor = chainageMajor;
			this.ChainageMinor = chainageMinor;

			// Major is expected to be a whole multiple of 100; any positive remainder triggers
			// Debugger.Break.
			if (chainageMajor - (Math.Truncate(chainageMajor / 100) * 100) > 0)
			{
				System.Diagnostics.Debugger.Break();
			}
		}

		public KmChainage(double chainageCombined)
		{
			// A NaN input returns early and leaves both parts NaN.
			if (Double.IsNaN(chainageCombined))
				return;

			// Splits by truncation toward zero: 12345.678 gives major 12300 and minor 45.678
			// (rounded to six decimals), so Text reads "12.30045.68".
			this.ChainageMajor = Math.Truncate(chainageCombined / 100) * 100;
			this.ChainageMinor = Math.Round(chainageCombined - this.ChainageMajor, 6);
		}

		/// <summary>
		/// double.Equals treats NaN as equal to NaN, so two Invalid instances are Equals.
		/// </summary>
		protected bool Equals(KmChainage other) => this.ChainageMajor.Equals(other.ChainageMajor) && this.ChainageMinor.Equals(other.ChainageMinor);

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != this.GetType()) return false;
			return this.Equals((KmChainage)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return (this.ChainageMajor.GetHashCode() * 397) ^ this.ChainageMinor.GetHashCode();
			}
		}

		public static int Compare(KmChainage a, KmChainage b)
		{
			// Without an == overload this is reference equality, so two distinct equal instances
			// go on to the part-wise comparison; null sorts before any instance.
			if (a == b)
				return 0;
			else if (a == null)
				return -1;
			else if (b == null)
				return 1;

			var ret = a.ChainageMajor.CompareTo(b.ChainageMajor);
			if (ret != 0)
				return ret;
			return a.ChainageMinor.CompareTo(b.ChainageMinor);
		}

		/// <summary>
		/// These operators dereference both operands, so a null on either side throws.
		/// </summary>
		public static bool operator >(KmChainage a, KmChainage b) => a.ChainageMajor * 100 + a.ChainageMinor > b.ChainageMajor * 100 + b.ChainageMinor;

		public static bool operator <(KmChainage a, KmChainage b) => a.ChainageMajor * 100 + a.ChainageMinor < b.ChainageMajor * 100 + b.ChainageMinor;

		public static bool operator >=(KmChainage a, KmChainage b) => a.ChainageMajor * 100 + a.ChainageMinor >= b.ChainageMajor * 100 + b.ChainageMinor;

		public static bool operator <=(KmChainage a, KmChainage b) => a.ChainageMajor * 100 + a.ChainageMinor <= b.ChainageMajor * 100 + b.ChainageMinor;
	}
}
