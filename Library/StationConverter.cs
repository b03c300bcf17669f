/*
 * Splits a track station into a kilometre count and a metre remainder, formats the pair as "km +
 * m" text, and parses such text back into a station. SplitStation rounds the station using the
 * interval from its chainage line. TryGetKilometre then decides whether the kilometre comes from
 * the overlength rules or from plain division by 1000. FormatStation builds on SplitStation, while
 * TryParseStation goes the other way, matching a resource-supplied pattern and rejecting kilometre
 * and metre parts of opposite sign.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Units;

internal static class StationConverter
{
  public static void SplitStation(this global::Brimeto.Rw.Core.Track.Station station, global::Brimeto.Rw.Core.Units.UnitDisplayStyle displayStyle, out decimal km, out decimal m)
  {
    global::Brimeto.Rw.Core.Track.Chainage.ChainageLine chainageLine = station.GetChainageLine();
    global::Brimeto.Rw.Core.Track.Chainage.StationInterval si = chainageLine != null ? chainageLine.GetStationInterval(station) : null;
    decimal value = station.RoundToInterval(displayStyle, si);
    if (station.TryGetKilometre(si, displayStyle.Unit, out int kilometre))
    {
      km = kilometre;
      // In the overlength case the metre part can reach 1000 or more: value 2350 with kilometre 1
      // gives m = 1350.
      m = value - 1000 * kilometre;
    }
    else
    {
      // Decimal remainder keeps the sign of the dividend, so 3250 gives km 3, m 250, and -1250
      // gives km -1, m -250.
      m = value % 1000M;
      km = (value - m) / 1000.0000000000000000000000000M;
    }
    global::Brimeto.Rw.Core.DecimalExtensions.SetDecimalPlaces(ref m, (byte) displayStyle.DecimalPlaces);
  }

  private static bool TryGetKilometre(
    this global::Brimeto.Rw.Core.Track.Station station,
    global::Brimeto.Rw.Core.Track.Chainage.StationInterval interval,
    global::Brimeto.Rw.Core.Units.Unit unit,
    out int kilometre)
  {
    if (interval == null)
    {
      kilometre = ToKilometre(station.Value * unit.ConversionFactor());
      return station.IsOverlength;
    }
    if (interval.IsOverlengthRegion)
    {
      kilometre = ToKilometre(interval.Min * unit.ConversionFactor());
      return true;
    }
    if (interval.MaxType == global::Brimeto.Rw.Core.Track.Chainage.StationIntervalBoundaryType.OverlengthStart)
    {
      kilometre = ToKilometre(interval.Max * unit.ConversionFactor());
      // Reports overlength only when the station lies beyond that kilometre; otherwise the caller
      // falls back to plain division.
      return station.Value * unit.ConversionFactor() > 1000 * kilometre;
    }
    kilometre = 0;
    return false;
  }

  private static int ToKilometre(double value)
  {
    // Floors and then steps back one kilometre, so 2350 gives floor(2.35) - 1 = 1.
    return (int) Math.Floor(value / 1000.0) - 1;
  }

  internal static string FormatStation(
    this global::Brimeto.Rw.Core.Track.Station station,
    IFormatProvider provider,
    global::Brimeto.Rw.Core.Units.UnitDisplayStyle displayStyle,
    bool appendUnit)
  {
    decimal km;
    decimal metres;
    station.SplitStation(displayStyle, out km, out metres);
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append(km.ToString(provider));
    stringBuilder.Append(' ');
    stringBuilder.Append('+');
    stringBuilder.Append(' ');
    // A non-negative metre part under a negative kilometre gets an explicit minus, matching the
    // trailing '-' that TryParseStation reads from the kilometre group.
    if (km < 0M && metres >= 0M)
      stringBuilder.Append('-');
    stringBuilder.Append(metres.ToString(provider));
    if (appendUnit)
    {
      stringBuilder.Append(' ');
      stringBuilder.Append(displayStyle.Unit.Symbol());
    }
    return stringBuilder.ToString();
  }

  internal static bool TryParseStation(this string text, out global::Brimeto.Rw.Core.Track.Station station)
  {
    // Commas become points so that the invariant-culture parsing below accepts either decimal
    // separator.
    string input = text.Trim().Replace(',', '.').Replace(ResourceStrings.GetString(50096), "");
    Match match = StationConverter.StationPattern.Match(input);
    bool parsed;
    if (match.Success)
    {
      IFormatProvider invariantInfo = NumberFormatInfo.InvariantInfo;
      double kilometres = 0.0;
      double metres = double.Parse(match.Groups[2].Value, invariantInfo);
      bool isOverlength = false;
      if (match.Groups[1].Success)
      {
        string kilometrePart = match.Groups[1].Value;
        // The last character of group 1 is a separator: a '-' negates the metres, and it is cut
        // off before the kilometres are parsed.
        metres = kilometrePart[kilometrePart.Length - 1] == '-' ? -metres : metres;
        kilometres = double.Parse(kilometrePart.Substring(0, kilometrePart.Length - 1), invariantInfo);
        // Mixed signs such as kilometre -2 with metres 300 are rejected.
        if (kilometres < 0.0 && metres > 0.0 || kilometres > 0.0 && metres < 0.0)
        {
          station = new global::Brimeto.Rw.Core.Track.Station();
          return false;
        }
        // A metre part of at least 1000 can only occur in an overlength region, so it marks the
        // station as overlength.
        isOverlength = Math.Abs(metres) >= 1000.0;
      }
      double value = 1000.0 * kilometres + metres;
      // Overlength results below 1000, such as -1 and -1200 giving -2200, are rejected.
      if (isOverlength && value < 1000.0)
      {
        station = new global::Brimeto.Rw.Core.Track.Station();
        parsed = false;
      }
      else
      {
        station = new global::Brimeto.Rw.Core.Track.Station(value, isOverlength, null);
        parsed = true;
      }
    }
    else
    {
      station = new global::Brimeto.Rw.Core.Track.Station();
      parsed = false;
    }
    return parsed;
  }

  private static readonly Regex StationPattern = new Regex(ResourceStrings.GetString(50102));
}
