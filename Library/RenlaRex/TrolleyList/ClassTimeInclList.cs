/*
 * Holds timed inclination samples and prepares them for FIR filtering. FillSampleLacks pads time
 * gaps with evenly spaced points, ExecuteFilter convolves the values with a coefficient list, and
 * ReverseDirectionAndTime mirrors the sequence so the same filter can run backward. Each of these
 * returns a new list and leaves the source unchanged.
 */
using System;
using System.Collections.Generic;

namespace RenlaRex.TrolleyList
{
	public class ClassTimeInclList : List<ClassTimerIncl>
	{
		public ClassTimeInclList()
		{
		}

		/// <summary>
		/// Runs a delay line of ListH2.Count values, pre-filled with the first sample so the output
		/// does not ramp up from zero; this needs at least one item. Each step shifts the line,
		/// puts the current value at index 0 and takes the dot product. For example, coefficients
		/// 0.5, 0.5 on values 2, 4 give 2 and then 3.
		/// </summary>
		public ClassTimeInclList ExecuteFilter(List<double> ListH2)
		{
			List<double> dValue = new List<double>();
			for (int j = 0; j < ListH2.Count; j++)
			{
				dValue.Add(this[0].Incl);
			}
			ClassTimeInclList result = Clone();
			for (int i = 0; i < Count; i++)
			{
				for (int j2 = ListH2.Count - 1; j2 >= 1; j2--)
				{
					dValue[j2] = dValue[j2 - 1];
				}
				dValue[0] = this[i].Incl;
				double sum = 0.0;
				for (int k = 0; k < ListH2.Count; k++)
				{
					sum += ListH2[k] * dValue[k];
				}
				result[i].Incl = sum;
			}
			return result;
		}

		public ClassTimeInclList FillSampleLacks(double sampleRate)
		{
			// Step is the sample period in timer units, 1000 / sampleRate, so 50 Hz gives 20. A
			// gap over 1.5 steps (here 30) is filled from the current timer in step increments
			// with Ixorg -1 and the next value, so a gap of 70 yields four points.
			long step = (long)(1000.0 / sampleRate);
			if (step < 1)
			{
				step = 1L;
			}
			ClassTimeInclList result = new ClassTimeInclList();
			for (int i = 0; i < Count - 1; i++)
			{
				ClassTimerIncl current = this[i];
				ClassTimerIncl next = this[i + 1];
				if (next.Timer - current.Timer > 1.5 * step)
				{
					long offset = 0L;
					while (offset < next.Timer - current.Timer)
					{
						result.Add(new ClassTimerIncl(-1, current.Timer + offset, next.Incl));
						offset += step;
					}
				}
				else
				{
					result.Add(new ClassTimerIncl(this[i]));
				}
			}
			return result;
		}

		/// <summary>
		/// Negating the timers and reversing the order keeps the timers ascending, so the reversed
		/// list can go through FillSampleLacks and ExecuteFilter as if it ran forward.
		/// </summary>
		public ClassTimeInclList ReverseDirectionAndTime()
		{
			ClassTimeInclList result = Clone();
			for (int i = 0; i < Count; i++)
			{
				result[i].Timer = -this[i].Timer;
			}
			result.Reverse();
			return result;
		}

		public ClassTimeInclList Clone()
		{
			ClassTimeInclList result = new ClassTimeInclList();
			foreach (ClassTimerIncl classTimerIncl in this)
			{
				result.Add(new ClassTimerIncl(classTimerIncl.Ixorg, classTimerIncl.Timer, classTimerIncl.Incl));
			}
			return result;
		}

		public double MaxIncl()
		{
			if (Count == 0)
			{
				return 0.0;
			}
			double num = this[0].Incl;
			foreach (ClassTimerIncl classTimerIncl in this)
			{
				if (classTimerIncl.Incl > num)
				{
					num = classTimerIncl.Incl;
				}
			}
			return num;
		}

		public double MinIncl()
		{
			if (Count == 0)
			{
				return 0.0;
			}
			double num = this[0].Incl;
			foreach (ClassTimerIncl classTimerIncl in this)
			{
				if (classTimerIncl.Incl < num)
				{
					num = classTimerIncl.Incl;
				}
			}
			return num;
		}
	}
}
