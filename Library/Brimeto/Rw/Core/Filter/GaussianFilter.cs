/*
 * Smooths each item's Y value against X with a Gaussian-weighted mean of nearby samples.
 * Subclasses say how to read X and Y from an item and how to build the smoothed item. FilterItems
 * copies the items into samples, sorts them by X, and then replaces each Y with a normalised
 * weighted sum. It scans outwards on each side until a weight drops below 0.01.
 */
using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Filter
{
	public abstract class GaussianFilter<T>
	{
		private struct Sample
		{
			private readonly double x;

			private readonly double y;

			private readonly T item;

			public double X
			{
				get
				{
					return x;
				}
			}

			public double Y
			{
				get
				{
					return y;
				}
			}

			public T Item
			{
				get
				{
					return item;
				}
			}

			public Sample(double x, double y, T item)
			{
				this.x = x;
				this.y = y;
				this.item = item;
			}
		}

		private class SampleComparer : IComparer<Sample>
		{
			public int Compare(Sample first, Sample second)
			{
				return CompareValues(first.X, second.X);
			}

			private static int CompareValues(double first, double second)
			{
				if (first < second)
				{
					return -1;
				}
				if (first > second)
				{
					return 1;
				}
				return 0;
			}
		}

		private readonly double sigma;

		public double Sigma => sigma;

		protected abstract double SelectX(T item);

		protected abstract double SelectY(T item);

		protected abstract T CreateUpdatedItem(T original, double filteredY);

		public T[] FilterItems(IList<T> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException();
			}
			int count = items.Count;
			if (count == 0)
			{
				return new T[0];
			}
			Sample[] samples = new Sample[count];
			for (int i = 0; i < count; i++)
			{
				T item = items[i];
				double x = SelectX(item);
				double y = SelectY(item);
				samples[i] = new Sample(x, y, item);
			}
			// The result array follows this X-sorted order, not the input order. Array.Sort is not
			// stable, so items with equal X may come out in any order.
			Array.Sort(samples, new SampleComparer());
			T[] result = new T[count];
			int index = 0;
			while (index < count)
			{
				double filteredY = FilterAt(index, Sigma, samples);
				T original = samples[index].Item;
				result[index] = CreateUpdatedItem(original, filteredY);
				index++;
			}
			return result;
		}

		protected GaussianFilter(double sigma)
		{
			// Sigma must be positive; this also keeps Weight away from a division by zero.
			if (sigma <= 0.0)
			{
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(56452), ResourceStrings.GetString(56462));
			}
			this.sigma = sigma;
		}

		private static double FilterAt(int index, double sigma, Sample[] samples)
		{
			Sample center = samples[index];
			double centerX = center.X;
			// The centre sample has distance 0, so its weight is exp(0) = 1.
			double weightedSum = center.Y;
			double weightSum = 1.0;
			for (int i = index - 1; i >= 0; i--)
			{
				Sample previous = samples[i];
				double weight = Weight(previous.X - centerX, sigma);
				weightedSum += weight * previous.Y;
				weightSum += weight;
				// The sample that falls below the threshold is still added before the loop stops.
				// Samples further out are further away in sorted order. With sigma = 1, distance
				// 2.2 gives exp(-4.84), about 0.0079, so the scan stops there; the cutoff is about
				// 2.15 sigma.
				if (weight < 0.01)
				{
					break;
				}
			}
			for (int j = index + 1; j < samples.Length; j++)
			{
				Sample next = samples[j];
				double weight = Weight(next.X - centerX, sigma);
				weightedSum += weight * next.Y;
				weightSum += weight;
				if (weight < 0.01)
				{
					break;
				}
			}
			return weightedSum / weightSum;
		}

		private static double Weight(double distance, double sigma)
		{
			// There is no factor of 2 in the exponent, so at distance sigma the weight is exp(-1),
			// about 0.368.
			return Math.Exp(-(distance * distance) / (sigma * sigma));
		}
	}
}
