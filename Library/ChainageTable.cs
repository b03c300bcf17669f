using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Exceptions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Utils;

/// <summary>
/// Implements central functionality for the handling of station conversions globally across
/// a track.
/// </summary>
internal class ChainageTable : IEquatable<ChainageTable>
{
	private readonly bool _HasEquations;
	private readonly bool _HasOverlength;

	private double _MinChainage;
	private double _MaxChainage;
	private double _MinPosition;
	private double _MaxPosition;

	private readonly double[] _Chainages;
	private readonly double[] _Deltas;
	private readonly double[] _Positions;

	#region Default Station Converter Implementation

	/// <summary>
	/// Creates a new <see cref="ChainageTable"/> object using
	/// a list of labelled stations and a list of station differences.
	/// </summary>
	/// <param name="stations">The labelled stations.</param>
	/// <param name="diffs">The station differences.</param>
	/// <exception cref="ArgumentNullException"><paramref name="stations"/> or <paramref
	/// name="diffs"/> is <b>null</b>.</exception>
	/// <exception cref="ArgumentException"><paramref name="stations"/> or <paramref
	/// name="diffs"/> have insufficient length, <paramref name="diffs"/> contain
	/// non-zero items at the first or the last index, or the last station is not
	/// greater than the one before it.</exception>
	/// <exception cref="AmbiguousStationEquationException">An intermediate station is
	/// NaN, infinite or not greater than its predecessor.</exception>
	public ChainageTable(double[] stations, double[] diffs)
	{
		if (stations == null)
		{
			throw new ArgumentNullException("stations");
		}
		if (diffs == null)
		{
			throw new ArgumentNullException("diffs");
		}
		int l = stations.Length;
		if (l < 2)
		{
			throw new ArgumentException(ResourceStrings.GetString(48882));
		}
		if (diffs.Length != l)
		{
			throw new ArgumentException(String.Format(ResourceStrings.GetString(48718), l, diffs.Length));
		}
		// The first and last entries mark the start and end of the track, not equations, so their
		// deltas must be zero.
		if (!diffs[0].Equals(0) || !diffs[l - 1].Equals(0))
		{
			throw new ArgumentException(ResourceStrings.GetString(48525));
		}
		CheckAmbiguity(stations, diffs, l);

	    _Chainages = stations;
		_Deltas = diffs;

	    // Positions must be computed after validation because they rely on the stations ascending.
	    _Positions = BalanceAndGetPSArray(stations, diffs, out _HasEquations, out _HasOverlength);

	    Init(l);
	}


	private static void CheckAmbiguity(double[] stations, double[] diffs, int l)
	{
		// Only inner stations are checked here; the last pair gets its own check with a different
		// exception.
		for (int i = 1; i < l - 1; ++i)
		{
			var lb = stations[i - 1];

			var ub = stations[i];
			if (double.IsNaN(ub) || double.IsInfinity(ub) || ub <= lb)
			{
				// The exception receives the equation's back station (station plus delta) and the
				// station itself.
				throw new AmbiguousStationEquationException(ub + diffs[i], ub);
			}
		}
		if (stations[l - 1] <= stations[l - 2])
			throw new ArgumentException(
				string.Format(CultureInfo.InvariantCulture,
"PlainStation maximum ({0}) must be greater than the larger value of the station equation {1}.", stations[l - 1], stations[l - 2]));
    } // CheckAmbiguity

	#endregion Default Station Converter Implementation

	#region Properties

	/// <summary>
	/// Minimum labelled chainage.
	/// </summary>
	public double MinChainage
	{
		get { return _MinChainage; }
		private set { _MinChainage = value; }
	}

	/// <summary>
	/// Maximum labelled chainage.
	/// </summary>
	public double MaxChainage
	{
		get { return _MaxChainage; }
		private set { _MaxChainage = value; }
	}

	/// <summary>
	/// Minimum continuous position.
	/// </summary>
	public double MinPosition
	{
		get { return _MinPosition; }
		private set { _MinPosition = value; }
	}

	/// <summary>
	/// Maximum continuous position.
	/// </summary>
	public double MaxPosition
	{
		get { return _MaxPosition; }
		private set { _MaxPosition = value; }
	}

	/// <summary>
	/// The internal labelled station array.
	/// </summary>
	/// <remarks>
	/// <p><b>Note:</b> This property accesses the internal data structure.</p>
	/// </remarks>
	public double[] Chainages { get { return _Chainages; } }

	/// <summary>
	/// The internal station difference array.
	/// </summary>
	public double[] Deltas { get { return _Deltas; } }

	/// <summary>
	/// The internal continuous station array.
	/// </summary>
	/// <remarks>
	/// <p><b>Note:</b> This property accesses the internal data structure.</p>
	/// </remarks>
	public double[] Positions { get { return _Positions; } }

	/// <summary>
	/// Gets a value indicating whether the <see cref="ChainageTable"/> object
	/// contains any station equation.
	/// </summary>
	/// <remarks>
	/// <p><b>Note:</b> This value is computed in the constructor.</p>
	/// </remarks>
	public bool HasEquations { get { return _HasEquations; } }


	/// <summary>
	/// Gets a value indicating whether the <see cref="ChainageTable"/> object
	/// contains an overlength.
	/// </summary>
	/// <remarks>
	/// <p><b>Note:</b> This value is computed in the constructor.</p>
	/// </remarks>
	public bool HasOverlength { get { return _HasOverlength; } }

	#endregion Properties

	#region Conversions

	/// <summary>
	/// Computes the labelled station at a continuous position.
	/// </summary>
	/// <param name="PlainStation">A continuous position.</param>
	/// <returns>The labelled station.</returns>
	/// <exception cref="ArgumentOutOfRangeException">The position is out of range.</exception>
	public Station StationAt(double PlainStation)
	{
		// Rounding against the position range runs before the range check, so values slightly
		// outside may still be accepted.
		double newPlainStation = Station.ClampWithTolerance(PlainStation, MinPosition, MaxPosition);

		if ((newPlainStation < MinPosition) || (newPlainStation > MaxPosition))
		{
			string errorMessage = String.Format(CultureInfo.InvariantCulture,
				"Value {0} is out of range {1}-{2}", newPlainStation, MinPosition, MaxPosition);
			throw new ArgumentOutOfRangeException("chainage", errorMessage);
		}

		return GetStationFromInternalPlainStation(newPlainStation);
	}

	public Station StationAtUnchecked(double v)
	{
		return GetStationFromInternalPlainStation(v);
	}

	/// <summary>
	/// Computes the continuous position of a labelled station.
	/// </summary>
	/// <param name="chainageStation">A chainage station.</param>
	/// <returns>The continuous position.</returns>
	/// <exception cref="ArgumentOutOfRangeException">The station is out of range.</exception>
	public double PositionOf(Station chainageStation)
	{
		double plainStation = Station.ClampWithTolerance(chainageStation.Value, MinChainage, MaxChainage);

		if ((plainStation < MinChainage) || (plainStation > MaxChainage))
		{
			string errorMessage = String.Format(CultureInfo.InvariantCulture,
				"Value {0} is out of range {1}-{2}", chainageStation,
				MinChainage, MaxChainage);
			throw new ArgumentOutOfRangeException("plainStation", errorMessage);
		}

		// The overlength flag is needed because in an overlength the same label occurs twice, once
		// before and once after the equation.
		return GetInternalPlainStationFromStation(plainStation, chainageStation.IsOverlength);
	}

	public double PositionOfUnchecked(Station chainageStation)
	{
		return GetInternalPlainStationFromStation(chainageStation.Value, chainageStation.IsOverlength);
	}

	/// <summary>
	/// Checks whether a labelled station exists in this stationing system.
	/// </summary>
	/// <param name="station">The station to check.</param>
	/// <returns><b>false</b> if the station is out of range or lies in a void; otherwise <b>true</b>.</returns>
	public bool IsValidStation(Station station)
	{
		double value = Station.ClampWithTolerance(station.Value, MinChainage, MaxChainage);
		if ((value < MinChainage) || (value > MaxChainage))
			return false;

		double offset;
		int idx = FindStationEquationRegion(Chainages, value, out offset);

		if (station.IsOverlength)
		{
			// For an overlength station idx is taken to be above zero; a value in the first
			// interval would read Deltas[-1].
			var prevDiff = Deltas[idx - 1];
			if ((prevDiff > 0) && (value - prevDiff < Chainages[idx - 1]))
				return true;
		}

		// A negative delta leaves a void: labels from station plus delta up to the station itself
		// do not exist.
		if (Deltas[idx] < 0)
		{
			var v0 = Chainages[idx];
			if (v0 + Deltas[idx] <= value && value < v0)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Adds a start offset in labelled stations to the stationing system.
	/// </summary>
	/// <param name="add">An offset.</param>
	public void ApplyOffset(double add)
	{
		int length = Deltas.Length;
		// Only a table with just start and end may be shifted; Init(2) then refreshes the cached
		// bounds.
		if (length != 2)
			throw new NotSupportedException(
				"Must not have more than one station equation (start and end do not count) in a global converter. Temporary restriction.");

		for (int i = 0; i < 2; ++i)
		{
			Chainages[i] += add;
			Positions[i] += add;
		}

		Init(2);
	}


    public IEnumerable<StationEquation> GetEquations()
	{
		for (int i = 1; i < Chainages.Length - 1; ++i)
		{
			// Each equation is described by its back station (label plus delta), the label, and
			// the continuous position at that label.
			double ls = Chainages[i];
			double be = ls + Deltas[i];
			double cl = Positions[i];
			yield return new StationEquation(be, ls, cl);
		}
	}

	#region Intervals

	/// <summary>
	/// Gets the interval in which a given <paramref name="station"/> is located.
	/// </summary>
	/// <param name="station">Station to find the interval for.</param>
	/// <returns>Station interval including the outer bounds. Returned interval is <b>null</b> if the
	/// interval is empty.</returns>
	public StationInterval GetInterval(Station station)
	{
		var s = station.Value;
		double offset;
		int idx = FindStationEquationRegion(Chainages, s, out offset);

		StationIntervalBoundaryType minType, maxType;
		double min, max;

		// Actual overlength
		if (station.IsOverlength && idx > 0)
		{
			var prevDiff = Deltas[idx - 1];
			var prevPlainStation = Chainages[idx - 1];

			// A positive delta means the labels from the previous station up to station plus delta
			// occur a second time; the flagged station lies in that repeated range.
			if ((prevDiff > 0) && (s < prevPlainStation + prevDiff))
			{
				return new StationInterval(idx - 1, prevPlainStation,
				                           StationIntervalBoundaryType.OverlengthStart,
				                           prevPlainStation + prevDiff,
				                           StationIntervalBoundaryType.OverlengthEnd);
			}
		}
		
		// Void
		double z = Deltas[idx];
		if (z < 0)
		{
			var v0 = Chainages[idx];
			var v1 = v0 + z;
			if (v1 <= s && s < v0)
			{
				return new StationInterval(idx, v1,
				                           StationIntervalBoundaryType.VoidStart,
				                           v0, 
				                           StationIntervalBoundaryType.VoidEnd);
			}
		}

		// Lower boundary
		if (idx == 0)
		{
			minType = StationIntervalBoundaryType.Start;
			min = Chainages[idx];
		}
		else
		{
			if (Deltas[idx-1] > 0)
			{
				minType = StationIntervalBoundaryType.OverlengthEnd;
			}
			else
				if (Deltas[idx-1] < 0)
				{
					minType = StationIntervalBoundaryType.VoidEnd;
				}
				else
					minType = StationIntervalBoundaryType.Start;
			min = Chainages[idx - 1];
		}
		
		// Upper boundary
		if (z > 0)
		{
			maxType = StationIntervalBoundaryType.OverlengthStart;
			max = Chainages[idx];
		}
		else
			if (z < 0)
			{
				maxType = StationIntervalBoundaryType.VoidStart;
				max = Chainages[idx] + z;
			}
			else
			{
				maxType = StationIntervalBoundaryType.End;
				max = Chainages[idx];
			}

		// Equal bounds mean an empty interval, for example when a void begins right at the
		// previous station.
		if (min.Equals(max))
			return null;

		return new StationInterval(idx, min, minType, max, maxType);
	}

	#endregion Intervals

	#endregion Conversions

	#region IEquatable<...> Members

	/// <summary>
	/// Indicates whether the current object is equal to another object of the same type.
	/// </summary>
	/// <returns>
	/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
	/// </returns>
	/// <param name="other">An object to compare with this object.</param>
	public bool Equals(ChainageTable other)
	{
		if (other == null)
		{
			return false;
		}

		if (!MinChainage.Equals(other.MinChainage))
			return false;
		if (!MaxChainage.Equals(other.MaxChainage))
			return false;
		if (!MinPosition.Equals(other.MinPosition))
			return false;
		if (!MaxPosition.Equals(other.MaxPosition))
			return false;

		if (!ArrayUtils.EqualsExcatly(Chainages, other.Chainages))
			return false;

		if (!ArrayUtils.EqualsExcatly(Deltas, other.Deltas))
			return false;

		return ArrayUtils.EqualsExcatly(Positions, other.Positions);
	}

	#endregion IEquatable<...> Members

	#region Object Member Overrides

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>
	/// A string that represents the current object.
	/// </returns>
	public override string ToString()
	{
		var sb = new StringBuilder();
		var ni = NumberFormatInfo.InvariantInfo;

		sb.Append('[');
		sb.Append(MinChainage.ToString("##########", ni));
		foreach (var item in GetEquations())
		{
			sb.Append(' ');
			// For an overlength the end station is printed, otherwise the start station, followed
			// by the signed delta.
			var start = item.IsOverLength ? item.PlainEndStation : item.PlainStartStation;
			sb.Append(start.ToString("##########", ni));
			sb.Append(item.Delta.ToString("+#####;-#####", ni));
		}
		sb.Append(' ');
		sb.Append(MaxChainage.ToString("##########", ni));
		sb.Append(']');
		return sb.ToString();
	}

	#endregion Object Member Overrides

	#region Helpers

	/// <summary>
	/// Creates a deep copy of the station conversion table
	/// </summary>
	internal ChainageTable Clone()
	{
		var labelledCopy = new double[Chainages.Length];
		Array.Copy(Chainages, labelledCopy, Chainages.Length);

		var deltasCopy = new double[Deltas.Length];
		Array.Copy(Deltas, deltasCopy, Deltas.Length);

 		// The constructor validates the copies again and rebuilds the positions from them.
 		return new ChainageTable(labelledCopy, deltasCopy);
	}

	/// <summary>
	/// Computes the continuous positions by adding the accumulated station differences
	/// to the labelled stations.
	/// </summary>
	/// <param name="PlainArray">Plain stationing labels</param>
	/// <param name="diffs">Plain station differences</param>
	/// <param name="hasEquations">Set to <b>true</b> if any station difference is non-zero.</param>
	/// <param name="hasOverlength">Set to <b>true</b> if any station difference is positive.</param>
	private static double[] BalanceAndGetPSArray(double[] PlainArray, double[] diffs, out bool hasEquations, out bool hasOverlength)
	{
		int lastIndex = PlainArray.Length;
		double[] plainLabelled = new double[lastIndex];
		double offset = 0.0;
		hasEquations = false;
		hasOverlength = false;
		for (int i = 0; i < lastIndex; ++i)
		{
			double diff = diffs[i];

			if (diff > 0)
			{
				hasEquations = true;
				hasOverlength = true;
			}
			else
				if (diff < 0)
				{
					hasEquations = true;
				}

			// Deltas accumulate, so each position is the label plus the sum of all deltas up to
			// and including its index. Example: labels 0, 500, 900 with deltas 0, 50, 0 give
			// positions 0, 550, 950.
			offset += diff;
			plainLabelled[i] = PlainArray[i] + offset;
		}
		return plainLabelled;
	}

	private void Init( int l)
	{
		MinChainage = Chainages[0];
		MinPosition = Positions[0];

		MaxChainage = Chainages[l - 1];
		MaxPosition = Positions[l - 1];
	}

	private double GetInternalPlainStationFromStation(double value, bool isOverlength)
	{
		double offset;
		int idx = FindStationEquationRegion(Chainages, value, out offset);

		if (isOverlength && idx > 0)
		{
			var prevPlainStation = Chainages[idx - 1];
			var prevDiff = Deltas[idx - 1];
			if ((prevDiff > 0) && (value < prevPlainStation + prevDiff))
			{
				// In the repeated range of an overlength the previous delta has not yet been
				// applied, so it is taken off the accumulated offset.
				offset -= prevDiff;
				return value + offset;
			}
		}

		if (Deltas[idx] < 0)
		{
			var v0 = Chainages[idx];
			if (v0 + Deltas[idx] <= value && value < v0)
			{
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
					ResourceStrings.GetString(48308), value, new Station(v0), Deltas[idx]));
			}
		}

		return value + offset;
	}

	/// <summary>
	/// The result is the first index whose value is greater than the given value, and offset sums
	/// the deltas before it. A value at or past the last entry returns the last index.
	/// </summary>
	private int FindStationEquationRegion(double[] values, double value, out double offset)
	{
		int length = values.Length;
		offset = 0.0;
		for (int i = 0; i < length; ++i)
		{
			if (value < values[i])
				return i;
			offset += Deltas[i];
		}
		return length - 1;
	}

	private Station GetStationFromInternalPlainStation(double position)
	{
		double offset;
		int idx = FindStationEquationRegion(Positions, position, out offset);
		double value = position - offset;

		double diff = Deltas[idx];
		// A position counts as overlength only when the interval's delta is positive and the
		// position lies in its last delta-long stretch before the next equation.
		if ((diff <= 0) || (position < Positions[idx] - diff))
			return new Station(value, false, null);

		return new Station(value, true, null);
	}

	#endregion Helpers

	#region Serialization

	// Tag for the binary serialization format
	private static readonly byte[] _SerializerTag = ByteConverter.ConvertSerializerTag("Exact_GlobalStationConverter");

	public static byte[] Serialize( ChainageTable obj)
	{
		double[] plain = obj.Chainages;
        double[] deltas = obj.Deltas;
		// The extra byte holds the format version written with the tag.
		byte[] r = new byte[_SerializerTag.Length + 1 + 	// Tag
							ByteConverter.SizeOf(plain)+
							ByteConverter.SizeOf(deltas)];
		int j = 0;
		j = ByteConverter.WriteSerializerTag(r, j, _SerializerTag, 1);
		j = ByteConverter.Write(r, j, plain);
		j = ByteConverter.Write(r, j, deltas);
		return r;
	}

	public static int Deserialize(byte[] serialization, int index, out ChainageTable result)
	{
		byte version;
		double[] plain, deltas;
		index = ByteConverter.ReadSerializerTag(serialization, index, _SerializerTag, out version);
		switch( version)
		{
		case 1:
			index = ByteConverter.Read(serialization, index, out plain);
			index = ByteConverter.Read(serialization, index, out deltas);
			break;
		default:
			// Only format version 1 can be read; other versions are rejected before any table is
			// built.
			throw new NotSupportedException("Version " + version);
		}

		result = new ChainageTable(plain, deltas);

		return index;
	}

	#endregion
}
