namespace Brimeto.Rw.Core.Track.Chainage.Internal
{
	using System;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;
	using Brimeto.Rw.Core.Track.Chainage;
	using Brimeto.Rw.Core.Units;
	using Brimeto.Rw.Core.Utils;

	/// <summary>
	/// Provides methods for dealing with station de conventions.
	/// </summary>
	public static class StationDe
	{
		/// <summary>
		/// Computes the hundred meter parts of a chainage.
		/// </summary>
		/// <param name="s">A station.</param>
		/// <param name="style">The unit display style.</param>
		/// <param name="prefix">The computed prefix number.</param>
		/// <param name="suffix">The computed suffix number.</param>
		public static void GetModulo100Parts(Station s, UnitDisplayStyle style, out decimal prefix, out decimal suffix)
		{
			var cl = s.GetChainageLine();
			StationInterval si = null;
			if (cl != null)
			{
				si = cl.GetStationInterval(s);
			}
			decimal component = s.RoundToInterval(style, si);

			int prefixComponent;
			if (ConvertToHundredMeterStations(s, si, style.Unit, out prefixComponent))
			{
				// The prefix is in tenths of a kilometre here, so 6 hundred-metre stations give
				// prefix 0.6 and the suffix keeps the rest, which may reach 100 or more in an
				// overlength.
				prefix = prefixComponent / 10.0M;
				suffix = component - 100 * prefixComponent;
			}
			else
			{
				// Plain split: 1234.5 gives suffix 34.5 and prefix (1234.5 - 34.5) / 1000 = 1.2.
				suffix = component % 100M;
				prefix = (component - suffix) / 1000M;
			}
			DecimalExtensions.SetDecimalPlaces(ref prefix, 1); // One decimal place is the max we are ever allowed to have.

			DecimalExtensions.SetDecimalPlaces(ref suffix, (byte)style.DecimalPlaces);
		}

		private static bool ConvertToHundredMeterStations(Station s, StationInterval si, Unit unit, out int hundredMeterStations)
		{
			if (si != null)
			{
				if (si.IsOverlengthRegion)
				{
					hundredMeterStations = ComputeHundredMeterStations(si.Min * unit.ConversionFactor());
					return true;
				}

				// In the interval just before an overlength, only stations beyond the computed
				// hundred-metre mark take the overlength split; lower ones fall back to the plain
				// split.
				if (si.MaxType == StationIntervalBoundaryType.OverlengthStart)
				{
					hundredMeterStations = ComputeHundredMeterStations(si.Max * unit.ConversionFactor());
					return s.Value * unit.ConversionFactor() > (100*hundredMeterStations);
				}

				hundredMeterStations = 0;
				return false;
			}

			// Without an interval the prefix comes from the station's own value, and only an
			// overlength station uses the hundred-metre split.
			hundredMeterStations = ComputeHundredMeterStations(s.Value * unit.ConversionFactor());
			return s.IsOverlength;
		}

		private static int ComputeHundredMeterStations(double value)
		{
			// Rounds down to an odd hundred: floor 7 gives 6, floor 8 gives 6 too, so the result
			// is always even. Example: 850 gives floor 8, even, so 6.
			int ff = (int)Math.Floor(value / 100);
			if( ff % 2 != 0)
				return  ff - 1;

			return ff - 2;
		}

		internal static string FormatStation(Station a, IFormatProvider provider, UnitDisplayStyle style, bool showUnit)
		{
			decimal prefix, suffix;
			GetModulo100Parts(a, style, out prefix, out suffix);

			var sb = new StringBuilder();

			sb.Append(prefix.ToString(provider));
			sb.Append(' ');
			sb.Append('+');
			sb.Append(' ');
			// A negative prefix with a non-negative suffix would read as a positive suffix, so the
			// minus sign is written in front of the suffix as well.
			if (prefix < 0 && suffix >= 0)
			{
				sb.Append('-');
			}
			sb.Append(suffix.ToString(provider));

			if (showUnit)
			{
				sb.Append(' ');
				sb.Append(style.Unit.Symbol());
			}
			return sb.ToString();
		}

		static readonly Regex r_html = new Regex(@"^(?:(.*\+-?))?(.*)$");

		internal static bool TryParseStation(string s, out Station station)
		{
			// Commas become decimal points and all spaces are removed, so "1,2 + 34" and "1.2+34"
			// parse alike; the regex then splits at the last '+'.
			string cl = s.Trim().Replace(',', '.').Replace(" ", "");

			var m = r_html.Match(cl);

			if (!m.Success)
			{
				station = new Station();
				return false;
			}

			var info = NumberFormatInfo.InvariantInfo;
			double prefix = 0.0;
			double suffix = double.Parse(m.Groups[2].Value, info);
			bool isOverlength = false;
			if (m.Groups[1].Success)
			{
				string s1000 = m.Groups[1].Value;
				// The prefix group ends with the '+', or with "+-" for a "+ -" input; that '-' belongs
				// to the suffix, and the separator is dropped before the prefix is parsed.
				if (s1000[s1000.Length - 1] == '-')
					suffix = -suffix;
				prefix = double.Parse(s1000.Substring(0, s1000.LastIndexOf('+')), info);

				// The prefix and suffix must not have opposite signs; zero on either side is
				// accepted.
				if ((prefix < 0 && suffix > 0) || (prefix > 0 && suffix < 0))
				{
					station = new Station();
					return false;
				}

				// A suffix of 100 or more within one hundred-metre section can only come from an
				// overlength.
				isOverlength = Math.Abs(suffix) >= 100.0;
			}

			double value = (1000 * prefix + suffix);
			// Example: "0.0 + 150" gives value 150, accepted; a value below 100 cannot be marked
			// as overlength.
			if ((isOverlength) && (value < 100))
			{
				station = new Station();
				return false;
			}
			station = new Station(value, isOverlength, null);
			return true;
		}
	}
}
