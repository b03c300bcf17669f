using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brimeto.Rw.Core.Utils
{
	/// <summary>
	/// Represents a counting histogram, a histogram that counts instances of its values rather than binning them
	/// into ranges.
	/// </summary>
	/// <typeparam name="T">The type of the values added to the histogram.</typeparam>
	public class Histogram<T>
	{
		/// <summary>
		/// Uses the default equality comparer. Dictionary throws ArgumentNullException on a null
		/// key, so null values cannot be added.
		/// </summary>
		private readonly Dictionary<T, uint> frequencies;

		/// <summary>
		/// Initializes a new instance of the <see cref="Histogram{T}" /> class.
		/// </summary>
		public Histogram()
		{
			this.frequencies = new Dictionary<T, uint>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Histogram{T}" /> class.
		/// </summary>
		/// <param name="values">An <see cref="IEnumerable{T}" /> that enumerates the values to add.</param>
		public Histogram(IEnumerable<T> values)
		{
			this.frequencies = new Dictionary<T, uint>();

			// A null sequence leaves the histogram empty.
			if (values != null)
			{
				foreach (var value in values)
				{
					Add(value);
				}
			}
		}

		/// <summary>
		/// Gets the lowest value in the histogram.
		/// </summary>
		public T Min => this.frequencies.Keys.Min();

		/// <summary>
		/// Gets the highest value in the histogram.
		/// </summary>
		public T Max => this.frequencies.Keys.Max();

		/// <summary>
		/// Gets the number of discrete values in the histogram.
		/// </summary>
		public int BinCount => this.frequencies.Count;

		/// <summary>
		/// Gets the number of values added to the histogram.
		/// </summary>
		public uint AddedItemsCount
		{
			get
			{
				// Recounted on every call, O(bin count).
				uint count = 0;

				foreach (var frequency in this.frequencies.Values)
				{
					count += frequency;
				}

				return count;
			}
		}

		/// <summary>
		/// Adds a value to the histogram.
		/// </summary>
		/// <param name="value">The value to add.</param>
		public void Add(T value)
		{
			if (this.frequencies.TryGetValue(value, out var currentFrequency))
			{
				this.frequencies[value] = currentFrequency + 1;
			}
			else
			{
				this.frequencies.Add(value, 1);
			}
		}

		/// <summary>
		/// Gets an unordered dictionary mapping values to their frequencies.
		/// </summary>
		/// <returns>A dictionary mapping values to their frequencies.</returns>
		public IDictionary<T, uint> GetFrequencies()
		{
			// Returns the internal dictionary, not a copy; writes through it change this
			// histogram.
			return this.frequencies;
		}

		/// <summary>
		/// Gets an unordered dictionary mapping values to their cumulative frequencies in sorted increasing order.
		/// </summary>
		/// <returns>A dictionary mapping values to their cumulative frequencies.</returns>
		public IDictionary<T, uint> GetCumulativeFrequencies()
		{
			var outputDictionary = new Dictionary<T, uint>(this.frequencies.Count);

			uint cumulativeFrequency = 0;

			// Running total in ascending key order; sorting needs T comparable by
			// Comparer<T>.Default. The returned Dictionary does not keep that order, hence the
			// re-sort in EnumerateCumulativeFrequencies. Example: 1, 1, 3 gives {1: 2, 3: 3}.
			foreach (var item in this.frequencies.OrderBy(kvp => kvp.Key))
			{
				cumulativeFrequency += item.Value;
				outputDictionary.Add(item.Key, cumulativeFrequency);
			}

			return outputDictionary;
		}

		/// <summary>
		/// Gets an unordered dictionary mapping values to their cumulative density.
		/// </summary>
		/// <returns>A dictionary mapping values to their cumulative density.</returns>
		public IDictionary<T, float> GetCumulativeDensities()
		{
			// Needed because Max on an empty sequence throws.
			if (this.BinCount == 0)
			{
				return new Dictionary<T, float>();
			}

			var cumulativeFrequencies = this.GetCumulativeFrequencies();
			// The largest cumulative count is the last one, which is the total; {1: 2, 3: 3}
			// becomes {1: 0.667, 3: 1}.
			var totalFrequency = (float)cumulativeFrequencies.Values.Max();
			var outputDictionary = new Dictionary<T, float>(cumulativeFrequencies.Count);

			foreach (var item in cumulativeFrequencies)
			{
				outputDictionary.Add(item.Key, item.Value / totalFrequency);
			}

			return outputDictionary;
		}

		/// <summary>
		/// Enumerates unique values and their frequencies in increasing value order.
		/// </summary>
		/// <returns>A sequence of unqiue values and frequencies.</returns>
		public IEnumerable<KeyValuePair<T, uint>> EnumerateFrequencies()
		{
			return this.frequencies.OrderBy(kvp => kvp.Key);
		}

		/// <summary>
		/// Enumerates the values in increasing value order and the fraction of time the value occurs in the
		/// measurement set.
		/// </summary>
		/// <returns>A sequence of unique values and probabilities.</returns>
		public IEnumerable<KeyValuePair<T, float>> EnumerateProbabilities()
		{
			// Enumerable.Sum has no uint overload, and long also holds totals past uint.MaxValue.
			// The iterator runs lazily, and for an empty histogram the loop never runs, so there
			// is no division by 0.
			var totalFrequency = (float)this.frequencies.Sum(kvp => (long)kvp.Value);

			foreach (
				var item in this.frequencies.OrderBy(kvp => kvp.Key)
				)
			{
				var probability = item.Value / totalFrequency;
				yield return new KeyValuePair<T, float>(item.Key, probability);
			}
		}

		/// <summary>
		/// Enumerates the unique values and their <i>cumulative</i> frequencies in increasing value order.
		/// </summary>
		/// <returns>A sequence of unique values and cumulative frequencies.</returns>
		public IEnumerable<KeyValuePair<T, uint>> EnumerateCumulativeFrequencies()
		{
			return this.GetCumulativeFrequencies().OrderBy(kvp => kvp.Key);
		}

		/// <summary>
		/// Enumerates the unique values and their <i>cumulative</i> densities in increasing value order.
		/// </summary>
		/// <returns>A sequence of unique values and cumulative densities.</returns>
		public IEnumerable<KeyValuePair<T, float>> EnumerateCumulativeDensities()
		{
			return this.GetCumulativeDensities().OrderBy(kvp => kvp.Key);
		}

		/// <summary>
		/// Returns a human-readable string that represents the histogram data.
		/// </summary>
		/// <returns>A string that represents the histogram data.</returns>
		public override string ToString()
		{
			if (this.BinCount == 0)
			{
				return "<No data>";
			}

			var sb = new StringBuilder();
			// Invariant culture keeps number and percent formatting the same on every machine.
			var formatInfo = System.Globalization.NumberFormatInfo.InvariantInfo;

			var maximumItems = (float)this.AddedItemsCount;
			var maximumFrequency = (float)this.frequencies.Values.Max();

			sb.AppendLine(" VALUE  FREQ");
			sb.AppendLine("------------");

			foreach (
				var item in this.frequencies.OrderBy(kvp => kvp.Key)
				)
			{
				var v = item.Key;
				var f = item.Value;
				var p = f / maximumItems;
				// Bars scale so the most frequent value gets 30 '#'; f = 5 with a maximum of 10
				// gives 15.
				var x = (int)Math.Round(30 * f / maximumFrequency);

				var s = string.Format(formatInfo, "{0,6} {1,5}  {2,6:P2}  {3}", v, f, p, new string('#', x));

				sb.AppendLine(s);
			}

			return sb.ToString();
		}
	}
}
