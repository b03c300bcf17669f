using System;
using JetBrains.Annotations;
using System.Globalization;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Chainage.Internal;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Track
{
	/// <summary>
	/// Represents a station along a how alignment.
	/// </summary>
	public struct Station : IEquatable<Station>
	{
		/// <summary>
		/// The current chainage line on which the position is measured.
		/// </summary>
		private ChainageLine _chainageLine;

		/// <summary>
		/// Sum of the measured offset in meters
		/// </summary>
		[UsedImplicitly]
		private readonly double _sumInMeters;

		/// <summary>
		///  Overlength notation indicator
		/// </summary>
		[UsedImplicitly]
		private readonly bool _isOverlength;


		/// <summary>
		/// Tries to parse the specified string and returns a value that indicates whether the parsing succeeded.
		/// </summary>
		/// <param name="fmt">The Station format of the string</param>
		/// <param name="fallbackUnit">The fall back unit is the unit is not specified in <paramref name="str"/>.</param>
		public static bool TryParse(string str, GlobalStationFormat fmt, Unit fallbackUnit, out Station globalStation)
		{
			Unit strUnit;
			if (!StripUnit(ref str, out strUnit))
			{
				strUnit = fallbackUnit;
			}

			return TryParseCore(str, fmt, strUnit, out globalStation);
		}

		private static bool StripUnit(ref string s, out Unit unit)
		{
			unit = Unit.Meter;
			if (s == null) return false;

			s = s.Trim();

			var len = s.Length;
			if (len == 0) return false;

			var lastChar = s[len - 1];
			// A trailing digit means no unit was written, and the caller then applies the fallback
			// unit.
			if (!char.IsLetter(lastChar))
			{
				// last char is not a unit letter -> no unit found
				return false;
			}

			// Unit letter found -> search for unit
			foreach (var u in SupportedUnits)
			{
				var symbol = u.Symbol();
				// The first symbol that ends the string wins, so a symbol that is the tail of
				// another must come later in SupportedUnits.
				if (!s.EndsWith(symbol)) continue;

				s = s.Substring(0, s.Length - symbol.Length);
				unit = u;
				return true;
			}

			return false;
		}

		private static bool TryParseCore(string str, GlobalStationFormat fmt, Unit unit, out Station globalStation)
		{
			globalStation = default(Station);

			if (str == null) return false;
			str = str.Trim();
			if (str.Length == 0) return false;

			bool result;
			switch (fmt)
			{
				case GlobalStationFormat.Default:
					// Lets "1,5" parse as 1.5; the parse then uses the invariant culture.
					str = str.Trim().Replace(',', '.'); //Comma to period for decimal symbol
					double res;
					result = double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out res);
					if (result)
					{
						globalStation = new Station(res);
					}
					break;
				case GlobalStationFormat.Germany:
					result = StationDe.TryParseStation(str, out globalStation);
					break;
				case GlobalStationFormat.Scandinavia:
					result = StationConverter.TryParseStation(str, out globalStation);
					break;
				default:
					throw new NotSupportedException(fmt.ToString());
			}

			if (!result)
			{
				return false;
			}

			if (unit != Unit.Meter)
			{
				// Parsed numbers are in the given unit and Value is in meters. With a factor of
				// 1000, 2500 becomes 2.5.
				var sumInMeters = globalStation.Value / unit.ConversionFactor();
				// The constructor keeps the overlength flag only if the converted value is still
				// at least 100.
				globalStation = new Station(sumInMeters, globalStation.IsOverlength);
			}

			return true;
		}

		/// <summary>
		/// Sets the chainageLine to empty and fully filled in chainage line
		/// to the global position.
		/// </summary>
		/// <param name="station">The global position to be updated.</param>
		public static void SetChainageLine(ref Station station, ChainageLine chainageLine)
		{
			// Takes the station by ref so that the caller's copy of the struct is changed.
			station._chainageLine = chainageLine;
		}

		internal static double ClampWithTolerance(double value, double min, double max)
		{
			// Only values less than 0.0001 outside the range snap to the bound; values further out
			// are returned unchanged. With min 100, 99.99995 gives 100 and 99.9 stays 99.9.
			if (value < min && value + 0.0001 >= min)
			{
				return min;
			}

			if (value > max && value - 0.0001 <= max)
			{
				return max;
			}

			return value;
		}
		
		internal static Station FromMainAndOffset(int km, double meters)
		{
			if (double.IsNaN(meters) || double.IsInfinity(meters))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid value: meters={0}", meters), nameof(meters));
			}

			// km and meters must not have opposite signs; either may be zero.
			if ((km < 0 && meters > 0f) || (km > 0 && meters < 0f))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, 
					"Invalid value: km={0}, meters={1}", km, meters));
			}

			if (meters <= -1000 || meters >= 1000)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, 
					"Invalid value: kilometer={0}, meter={1}: ignored part of meters", km / 10.0, meters));
			}
			// km counts hundreds of meters. km=12, meters=150 gives 1350 in overlength notation;
			// km=12, meters=50 gives 1250 in standard notation.
			var sum = 100d * km + meters;
			var isOverlength = Math.Abs(meters) >= 100;
			return new Station(sum, isOverlength);
		}

		public Station(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid value: value={0}", value), nameof(value));
			}
			_sumInMeters = value;
			_isOverlength = false;
			_chainageLine = null;
		}

		public Station(double value, bool isOverlength, [CanBeNull] ChainageLine chainageLine = null)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid value: value={0}", value), nameof(value));
			}
			_sumInMeters = value;
			// Values below 100, negatives included, never carry the overlength flag.
			_isOverlength = isOverlength && value >= 100;
			_chainageLine = chainageLine;
		}

		/// <summary>
		/// Station value in meters.
		/// </summary>
		public double Value => _sumInMeters;

		/// <summary>
		/// Indicator whether the station is displayed in overlength (&gt; 1000m) or standard representation.
		/// </summary>
		public bool IsOverlength => _isOverlength;

		/// <summary>
		/// Returns the sum in meters.
		/// </summary>
		[Obsolete(@"Use Station.Value and Station.IsOverlength properties instead")]
		public double GetSumInMeters()
		{
			return Value;
		}

		/// <summary>
		/// Returns a station equal to this one, but with IsOverlength notation.
		/// </summary>
		/// <exception cref="ArgumentException"><see cref="Value"/> is not &gt;= 100</exception>
		[PublicAPI, Pure]
		public Station ToOverlengthNotation()
		{
			if (IsOverlength)
			{
				return this;
			}
			var sumInMeters = Value;
			// Values below 100 would silently lose the flag in the constructor, so they throw
			// instead.
			if (sumInMeters < 100)
			{
				throw new ArgumentException(ToString());
			}
			// The two-argument constructor leaves the chainage line null, so it is copied here.
			var overlength = new Station(sumInMeters, true)
			{
				_chainageLine = _chainageLine
			};
			return overlength;
		}

		/// <summary>Formats the station as a string.</summary>
		/// <param name="fmt">The Station format convention.</param>
		/// <param name="style">The style to be applied to format the station.</param>
		/// <param name="provider">The format provider.</param>
		/// <param name="appendUnitSymbol">True to append the unit (style.Unit) symbol at the end of the returned string. False otherwise.</param>
		/// <returns>A formated string station.</returns>
		public string Format(GlobalStationFormat fmt, UnitDisplayStyle style, [CanBeNull] IFormatProvider provider, bool appendUnitSymbol = false)
		{
			switch (fmt)
			{
				case GlobalStationFormat.Default:
					return appendUnitSymbol ? style.FormatWithUnit(Value, provider) : style.Format(Value, provider);
				case GlobalStationFormat.Germany:
					return StationDe.FormatStation(this, provider, style, appendUnitSymbol);
				case GlobalStationFormat.Scandinavia:
					return StationConverter.FormatStation(this, provider, style, appendUnitSymbol);
				default:
					throw new NotSupportedException(fmt.ToString());
			}
		}

		/// <summary>
		/// Formats the station as a string.
		/// </summary>
		/// <param name="fmt">The Station format convention.</param>
		/// <param name="style">The style to be applied to format the station.</param>
		/// <param name="appendUnitSymbol">True to append the unit (style.Unit) symbol at the end of the returned string. False otherwise.</param>
		/// <returns>A formated string station.</returns>
		public string Format(GlobalStationFormat fmt, UnitDisplayStyle style, bool appendUnitSymbol = false)
		{
			// Uses the UI culture rather than the current culture for number formatting.
			var provider = CultureInfo.CurrentUICulture.NumberFormat;
			return Format(fmt, style, provider, appendUnitSymbol);
		}

		public ChainageLine GetChainageLine()
		{
			return _chainageLine;
		}

		/// <summary>
		/// Rounds the value to the specified number of decimal places.
		/// </summary>
		internal decimal RoundToInterval(UnitDisplayStyle style, StationInterval interval)
		{
			double conversionFactor = style.Unit.ConversionFactor();
			double unitMultipliedValue = Value * conversionFactor;
			decimal value = (decimal) unitMultipliedValue;

			// Math.Round on decimal rounds midpoints to even, so this can land on either side of a
			// boundary.
			decimal result = Math.Round(value, style.DecimalPlaces);

			if (interval == null)//not a measured station
				return result;

			decimal intervalMillimeterBoundary;
			// When one end of the interval is the overlength start, the other end is the boundary
			// that rounding must not cross. Otherwise the nearer end is used, and a tie picks Max.
			if (interval.MinType == StationIntervalBoundaryType.OverlengthStart)
			{
				intervalMillimeterBoundary = (decimal) (interval.Max * conversionFactor);
			}
			else if (interval.MaxType == StationIntervalBoundaryType.OverlengthStart)
			{
				intervalMillimeterBoundary = (decimal) (interval.Min * conversionFactor);
			}
			else
			{
				if (Math.Abs(Value - interval.Min) < Math.Abs(interval.Max - Value))
					intervalMillimeterBoundary = (decimal) (interval.Min * conversionFactor);
				else
					intervalMillimeterBoundary = (decimal) (interval.Max * conversionFactor);
			}

			// A value below the boundary must not round up onto it, and a value on or above it
			// must not round down below it; rounding is redone toward the value's own side. With
			// boundary 1000.000 and 3 decimals, 999.9996 rounds to 1000.000, so Floor gives
			// 999.999. With boundary 100.05 and 1 decimal, 100.05 rounds to even as 100.0, so
			// Ceiling gives 100.1.
			if (value < intervalMillimeterBoundary)
			{
				if (result >= intervalMillimeterBoundary)
				{
					int roundingStep = GetNumberOfDecimalsExponent(style.DecimalPlaces);
					result = Math.Floor(value * roundingStep) / roundingStep;
					return result;
				}
			}
			else if (value >= intervalMillimeterBoundary)
			{
				if (result < intervalMillimeterBoundary)
				{
					int roundingStep = GetNumberOfDecimalsExponent(style.DecimalPlaces);
					result = Math.Ceiling(value * roundingStep) / roundingStep;
					return result;
				}
			}
			
			return result;
		}

		private static int GetNumberOfDecimalsExponent(int numberOfDecimals)
		{
			switch (numberOfDecimals)
			{
				case 1:
					return 10;
				case 2:
					return 100;
				case 3:
					return 1000;
				case 4:
					return 10000;
			}
			// Zero decimals gives 1, so Floor and Ceiling round to whole units.
			return (int) Math.Pow(10, numberOfDecimals);
		}


		public bool Equals(Station other)
		{
			return this == other;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Must hash only what == compares; the chainage line is not part of equality.
				var hash = 391 + Value.GetHashCode();
				hash = (hash * 23) + IsOverlength.GetHashCode();
				return hash;
			}
		}

		public override string ToString()
		{
			// Yields "0+1250" or "0++1350", always with invariant digits.
			return string.Format(CultureInfo.InvariantCulture, IsOverlength? "0++{0}" : "0+{0}", Value);
		}

		public static bool operator ==(Station a, Station b)
		{
			if (a.Value.Equals(b.Value))
			{
				return a.IsOverlength == b.IsOverlength;
			}
			return false;
		}

		public static bool operator !=(Station a, Station b)
		{
			if (a.Value.Equals(b.Value))
			{
				return a.IsOverlength != b.IsOverlength;
			}
			return true;
		}

		/// <summary>
		/// List supported by <see cref="TryParse(string, GlobalStationFormat, Units.Unit, out Station)"/> without <see cref="GlobalStationFormat"/>.
		/// </summary>
		public static readonly Unit[] SupportedUnits =
		{
			Unit.Millimeter, Unit.Centimeter, Unit.Kilometer, Unit.Meter, Unit.Foot, Unit.UsSurveyFoot,
		};
	}
}
