using System;

namespace Brimeto.Rw.Core.Utils
{
	/// <summary>
	/// Provides fast Fourier transform functions.
	/// </summary>
	public class Fourier
	{
		/// <summary>
		/// Twiddle table for the last complex length seen by TableFft. PreComputeTable replaces
		/// both arrays when the length changes, so calls that alternate sizes rebuild it each time.
		/// </summary>
		private double[] real;
		private double[] imag;
		/// <summary>
		/// Scaling base b: forward output is multiplied by N^((b-1)/2) and inverse output by
		/// N^(-(b+1)/2). N is the complex count in TableFft and Fft and the real count in RealFft.
		/// The default 0 scales both ways by 1/√N.
		/// </summary>
		private readonly int exponentBase;
		/// <summary>
		/// Sign applied to the twiddle angle on forward calls; inverse calls negate it.
		/// </summary>
		private readonly int exponentAdjustment;

		/// <summary>
		/// Creates new instance of Fourier class.
		/// This overload sets default exponent base and adjustment to 0 and 1 respectively.
		/// </summary>
		public Fourier()
			: this(0, 1)
		{ }

		/// <summary>
		/// Creates new instance of Fourier class.
		/// </summary>
		/// <param name="exponentBase">The base component of the exponent used in fft.</param>
		/// <param name="exponentAdjustment">The adjutment component of the exponent used in fft.</param>
		public Fourier(int exponentBase, int exponentAdjustment)
		{
			this.exponentBase = exponentBase;
			this.exponentAdjustment = exponentAdjustment;
		}

		/// <summary>
		/// Gets The base component of the exponent used in fft.
		/// </summary>
		public int ScaleExponent => exponentBase;

		/// <summary>
		/// Gets the adjutment component of the exponent used in fft.
		/// </summary>
		public int Direction => exponentAdjustment;

		/// <summary>
		/// Computes the Fast Fourier Transform for an array of real valued numbers, resulting in an array of complex numbers.<br />
		/// The number of elements in the array must be a power of 2.
		/// </summary>
		/// <param name="data">The real valued numbers array.</param>
		/// <param name="forward">Whether or not to perform forward transformation.</param>
		/// <exception cref="ArgumentException">Number of elemnents in the <paramref name="data" /> array is not a power of 2
		/// (e.g. 2, 4, 8, ...)</exception>
		public void RealFft(double[] data, bool forward)
		{
			// The n doubles are treated as n/2 complex pairs. Zero passes the power-of-2 test, but
			// anything under 4 elements fails inside rearrangeData.
			var n = data.Length;

			// check n for power of 2
			if ((n & (n - 1)) != 0)
			{
				throw new ArgumentException("Realft: The size of the data array is not a power of 2 (I was given " + n + " as a size).");
			}

			// Sign used by the split step: -1 when undoing a forward result, 1 after a forward
			// complex transform.
			double theta = -1;

			if (forward)
			{
				// do forward transform using full c-fft
				TableFft(data, true);
				theta = 1;

				// TableFft has already applied (n/2)^((b-1)/2). This extra 2^((b-1)/2) makes the
				// total n^((b-1)/2). For b = 1 the factor is 1, so the loop is skipped.
				if (exponentBase != 1)
				{
					var n1 = Math.Pow(2, (exponentBase - 1) / 2.0);
					for (var c = 0; c < data.Length; c++)
					{
						data[c] *= n1;
					}
				}
			}

			// Step rotation w = exp(±i·2π·adjustment/n). cwr/cwi hold w^i for the current i,
			// starting at w^1.
			var wr = Math.Cos(exponentAdjustment * theta * 2.0 * Math.PI / n);
			var wi = Math.Sin(exponentAdjustment * theta * 2.0 * Math.PI / n);
			var cwr = wr;
			var cwi = wi;

			// combine the mirrored halves of the spectrum
			double h1r, h1i, h2r,
				h2i,
				sr,
				si,
				tr,
				ti,
				wtr,
				wti;
			// Pairs bin i with its mirror n/2 - i. At i = n/4 both indices name the same pair, but
			// all four inputs are read before any write, so that middle bin is still updated from
			// its old values.
			for (var i = 1; i <= n / 4; i++)
			{
				var i3 = n / 2 - i;
				var i1 = 2 * i;
				var i2 = 2 * i3;

				h2r = data[i2];
				h2i = data[i2 + 1];
				h1r = data[i1];
				h1i = data[i1 + 1];

				sr = (h1r - h2r) * cwi;
				si = (h1i + h2i) * cwr;

				tr = (h1r - h2r) * cwr;
				ti = (h1i + h2i) * cwi;

				wtr = h1r + h2r;
				wti = h1i - h2i;

				data[i1] = (wtr + theta * (sr + si)) / 2;
				data[i1 + 1] = (wti + theta * (ti - tr)) / 2;
				data[i2] = (wtr - theta * (si + sr)) / 2;
				data[i2 + 1] = (theta * (ti - tr) - wti) / 2;

				// find next theta term
				var tempr = cwr;
				cwr = cwr * wr - cwi * wi;
				cwi = tempr * wi + cwi * wr;
			}

			if (forward)
			{
				// Deal with two endpoints
				var orgDataTemp = data[0];
				// Bins 0 and n/2 are both real, so they are packed into slots 0 and 1: the sum
				// gives the zero-frequency term and the difference the n/2 term.
				data[0] += data[1];
				data[1] = orgDataTemp - data[1];
				return;
			}

			// do "Pre-Reverse" transform
			{
				// Unpacks slots 0 and 1 back into one complex value, halved like the loop's
				// outputs.
				var orgDataTemp = data[0];
				data[0] = (orgDataTemp + data[1]) / 2;
				data[1] = (orgDataTemp - data[1]) / 2;
			}

			// must now do a reverse transform
			TableFft(data, false);

			// impose proper amplitude, use append effect to minimize multiplication (faster)
			var n2 = Math.Pow(2, -(exponentBase + 1) / 2.0) * 2;
			// The half-length inverse leaves a gain of n/2. TableFft already applied
			// (n/2)^(-(b+1)/2), and n2 = 2·2^(-(b+1)/2) turns that into 2·n^(-(b+1)/2). With b = 0
			// and n = 8, a forward call scales by 1/√8 and this inverse returns the original
			// input.
			for (var c = 0; c < data.Length; c++)
			{
				data[c] *= n2;
			}
		}

		/// <summary>
		/// Computes the Fast Fourier Transform for an array of complex numbers, using a precomputed table of
		/// sine and cosine values.
		/// The number of elements in the array must be a power of 2.<br />
		/// The even indexed elements (0, 2, ...) are real components, and the odd indexed elements
		/// (1, 3...) are imaginary components.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="forward"></param>
		public void TableFft(double[] data, bool forward)
		{
			var n = data.Length;

			// check n for power of 2
			if ((n & (n - 1)) != 0)
			{
				throw new ArgumentException("Fft: The size of the data array is not a power of 2 (I was given " + n + " as a size).");
			}

			// From here n counts complex values, half the number of doubles.
			n = n / 2;
			rearrangeData(data, n);
			if (this.real == null || this.real.Length != n)
			{
				PreComputeTable(n);
			}

			// The table holds positive-angle twiddles only; negating the sine gives the conjugate
			// rotation for the inverse.
			var orgSign = forward ? exponentAdjustment : -exponentAdjustment;
			var nSquared = 1;
			var tableIndex = 0;
			// nSquared is the butterfly half-span in complex values: 1, 2, 4 … n/2. Each stage
			// reads nSquared table entries, so all stages use 1 + 2 + … + n/2 = n - 1 of the n
			// slots.
			while (n > nSquared)
			{
				var factor = 2 * nSquared;
				for (var m = 0; m < factor; m += 2)
				{
					// unpack sine and cosine values from table
					var wr = this.real[tableIndex];
					var wi = orgSign * this.imag[tableIndex++];

					// this is the major logic that moves things around
					for (var i = m; i < 2 * n; i += 2 * factor)
					{
						// Partner value nSquared complex values (factor doubles) after i.
						var j = i + factor;
						var tr = wr * data[j] - wi * data[j + 1];
						var ti = wi * data[j] + wr * data[j + 1];
						data[j] = data[i] - tr;
						data[j + 1] = data[i + 1] - ti;
						data[i] += tr;
						data[i + 1] += ti;
					}
				}

				nSquared = factor;
			}

			performPostFftAdjustments(data, n, forward);
		}

		/// <summary>
		/// Computes the Fast Fourier Transform for an array of complex numbers, computing the sine and cosine
		/// values on the fly.
		/// The number of elements in the array must be a power of 2.<br />
		/// The even indexed elements (0, 2, ...) are real components, and the odd indexed elements
		/// (1, 3...) are imaginary components, as in <see cref="TableFft(double[], bool)" />.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="forward"></param>
		public void Fft(double[] data, bool forward)
		{
			var n = data.Length;

			// check n for power of 2
			if ((n & (n - 1)) != 0)
			{
				throw new ArgumentException("Fft: The size of the data array is not a power of 2 (I was given " + n + " as a size).");
			}

			n = n / 2;
			rearrangeData(data, n);
			var sign = forward ? exponentAdjustment : -exponentAdjustment;
			var nSquared = 1;
			while (n > nSquared)
			{
				var factor = 2 * nSquared;
				// Each stage rotates by π/nSquared per step. The twiddle is advanced by recurrence
				// below instead of read from a table.
				var tharg = sign * Math.PI / nSquared;
				double wr = 1;
				double wi = 0;
				var wstpr = Math.Cos(tharg);
				var wstpi = Math.Sin(tharg);
				for (var m = 0; m < factor; m += 2)
				{
					// this is the major logic that moves things around
					for (var i = m; i < 2 * n; i += 2 * factor)
					{
						var j = i + factor;
						var tr = wr * data[j] - wi * data[j + 1];
						var ti = wi * data[j] + wr * data[j + 1];
						data[j] = data[i] - tr;
						data[j + 1] = data[i + 1] - ti;
						data[i] += tr;
						data[i + 1] += ti;
					}

					var wtemp = wr;
					wr = wr * wstpr - wi * wstpi;
					wi = wi * wstpr + wtemp * wstpi;
				}

				nSquared = factor;
			}

			performPostFftAdjustments(data, n, forward);
		}

		/// <summary>
		/// Gets a string representation of the base and multiplier part of the exponent.
		/// </summary>
		/// <returns>Representative string.</returns>
		public override string ToString()
		{
			if ((ScaleExponent == 0) && (Direction == 1))
			{
				return "ej*2pi";
			}
			else if ((ScaleExponent == -1) && (Direction == 1))
			{
				return "ej*2pi/N";
			}
			else if ((ScaleExponent == 1) && (Direction == -1))
			{
				return ResourceStrings.GetString(38358);
			}

			return $"e^2pi*{ScaleExponent}/N*{Direction}";
		}

		/// <summary>
		/// Compute the frequencies of for each frequency and amplitude of them from the given <paramref name="fourierData" />
		/// </summary>
		/// <param name="samplingFrequency">Sampling frequency of the original signal.</param>
		/// <param name="fourierData">Fourier transform of a real data set.</param>
		/// <param name="frequencies">The output array containing computed frequencies.</param>
		/// <param name="amplitudes">The output array containing computed normalized amplitudes.</param>
		/// <exception cref="ArgumentException">Number of elements in the <paramref name="fourierData" /> array is not a power of 2
		/// (e.g. 2, 4, 8, ...)</exception>
		public static void ComputeFrequencyAndAmplitude(double samplingFrequency, double[] fourierData, out double[] frequencies,
			out double[] amplitudes)
		{
			// An empty array passes the check and yields two empty arrays.
			var fftMagLength = fourierData.Length;

			// check N for power of 2
			if ((fftMagLength & (fftMagLength - 1)) != 0)
			{
				throw new ArgumentException("ComputeFrequenciesAndMagnitudes:"
					+ " The size of the fourier data is not a power of 2 (I was given " + fftMagLength + " as a size).");
			}
			var halfN = fftMagLength / 2;
			var bins = halfN;
			frequencies = new double[bins];
			amplitudes = new double[bins];
			for (var i = 0; i < bins; i++)
			{
				// Bin spacing is samplingFrequency / fourierData.Length; 1000 Hz with 8 values
				// gives 0, 125, 250, 375.
				frequencies[i] = i * samplingFrequency / 2 / halfN;
				amplitudes[i] = ComputeAmplitude(i, fourierData);
			}
		}

		/// <summary>
		/// Compute the frequencies of for each frequency and amplitude of them from the given <paramref name="fourierData" />
		/// </summary>
		/// <param name="samplingFrequency">Sampling frequency of the original signal.</param>
		/// <param name="fourierData">Fourier transform of a real data set.</param>
		/// <exception cref="ArgumentException">Number of elements in the <paramref name="fourierData" /> array is not a power of 2
		/// (e.g. 2, 4, 8, ...)</exception>
		public static double[] ComputeFrequencyBins(double samplingFrequency, double[] fourierData)
		{
			var fftMagLength = fourierData.Length;

			// check N for power of 2
			if ((fftMagLength & (fftMagLength - 1)) != 0)
			{
				throw new ArgumentException("ComputeFrequenciesAndMagnitudes:"
					+ " The size of the fourier data is not a power of 2 (I was given " + fftMagLength + " as a size).");
			}
			var halfN = fftMagLength / 2;
			var bins = halfN;
			var frequencies = new double[bins];
			for (var i = 0; i < bins; i++)
			{
				frequencies[i] = i * samplingFrequency / 2 / halfN;
			}
			return frequencies;
		}

		/// <summary>
		/// Computes the magnitude from the complex numbers.
		/// </summary>
		/// <param name="binIndex">The expected bin index.</param>
		/// <param name="fourierData">The complex number array.</param>
		/// <returns>The magnitude of the complex number.</returns>
		/// <seealso cref="ComputeFrequencyBins(double, double[])" />
		public static double ComputeAmplitude(int binIndex, double[] fourierData)
		{
			// binIndex must lie in 0 … length/2 - 1; other values throw IndexOutOfRangeException.
			var rl = fourierData[2 * binIndex];
			var im = fourierData[(2 * binIndex) + 1];
			return Math.Sqrt((rl * rl) + (im * im));
		}

		/// <summary>
		/// reducedN is the complex count. With b = 0 and 8 values, forward and inverse each
		/// multiply by 8^(-1/2) ≈ 0.354, so a round trip returns the input. For b = -1 the inverse
		/// factor is N^0 = 1, so that loop is skipped.
		/// </summary>
		private void performPostFftAdjustments(double[] data, int reducedN, bool forward)
		{
			// impose proper amplitude, use append effects to minimize multiplication (faster)
			if (forward)
			{
				var scalingFactor = Math.Pow(reducedN, (exponentBase - 1) / 2.0);
				for (var c = 0; c < data.Length; c++)
				{
					data[c] *= scalingFactor;
				}
			}

			if (!forward && (exponentBase != -1))
			{
				var scalingFactor = Math.Pow(reducedN, -(exponentBase + 1) / 2.0);
				for (var c = 0; c < data.Length; c++)
				{
					data[c] *= scalingFactor;
				}
			}
		}

		/// <summary>
		/// Fills n entries, stage by stage, in the order TableFft reads them.
		/// </summary>
		private void PreComputeTable(int n)
		{
			this.real = new double[n];
			this.imag = new double[n];
			var nSquared = 1;
			var index = 0;
			while (n > nSquared)
			{
				double factor = 2 * nSquared;
				var angle = Math.PI / nSquared;
				double wr = 1;
				double wi = 0;
				// Uses sin θ and cos θ - 1 = -2·sin²(θ/2). The small second term keeps precision
				// when θ is small.
				var wStpR = Math.Sin(angle);
				var wStpI = Math.Sin(angle / 2);
				wStpI = -2 * wStpI * wStpI;
				for (var m = 0; m < factor; m += 2)
				{
					this.real[index] = wr;
					this.imag[index++] = wi;
					var wtemp = wr;
					wr = (wr * wStpI) - (wi * wStpR) + wr;
					wi = (wi * wStpI) + (wtemp * wStpR) + wi;
				}
				nSquared = (int)factor;
			}
		}

		/// <summary>
		/// In-place bit-reversal reorder of n complex values, two pairs per step of i. It reads up
		/// to data[j + 3], so data needs at least 4 doubles. For 4 complex values the order becomes
		/// 0, 2, 1, 3.
		/// </summary>
		private static void rearrangeData(double[] data, int n)
		{
			var j = 0;
			var halfN = n / 2;
			var i = 0;
			while (true)
			{
				// Rearrange components
				var rJ = data[j + 2];
				var rI = data[i + n];
				data[i + n] = rJ;
				data[j + 2] = rI;

				var iJ = data[j + 3];
				var iI = data[i + n + 1];
				data[i + n + 1] = iJ;
				data[j + 3] = iI;

				if (j > i)
				{
					// rearrange components
					var xJ = data[j];
					var xI = data[i];
					data[i] = xJ;
					data[j] = xI;

					var yJ = data[j + 1];
					var yI = data[i + 1];
					data[i + 1] = yJ;
					data[j + 1] = yI;

					var zJ = data[j + n + 2];
					var zI = data[i + n + 2];
					data[i + n + 2] = zJ;
					data[j + n + 2] = zI;

					var wJ = data[j + n + 3];
					var wI = data[i + n + 3];
					data[i + n + 3] = wJ;
					data[j + n + 3] = wI;
				}

				i += 4;
				if (i >= n)
				{
					break;
				}

				// Reversed increment: the carry runs from the top bit down, so j stays the
				// bit-reversed counterpart of i.
				var k = halfN;
				while (j >= k)
				{
					j -= k;
					k /= 2;
				}

				j += k;
			}
		}
	}
}
