/*
 * Keeps a sequence of trolley records and works on it: timer and odometer ranges, sync point
 * lookup, loading from a semicolon file, inserting points at an odometer position with
 * interpolated values, speed statistics, shifting timers to a trigger, and forward-backward
 * inclination filtering through ClassTimeInclList. Clone and ExtractSyncFlagList() share item
 * objects with the source, so edits through their results reach the original.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RenlaRex.TrolleyList
{
	public class TrolleyItemList : List<TrolleyItem>
	{
		public class InclCompareUp : IComparer<TrolleyItem>
		{
			public int Compare(TrolleyItem it1, TrolleyItem it2)
			{
				if (it1.Incl > it2.Incl)
				{
					return 1;
				}
				if (it1.Incl < it2.Incl)
				{
					return -1;
				}
				return 0;
			}
		}

		public class InclCompareDown : IComparer<TrolleyItem>
		{
			public int Compare(TrolleyItem it1, TrolleyItem it2)
			{
				if (it1.Incl > it2.Incl)
				{
					return -1;
				}
				if (it1.Incl < it2.Incl)
				{
					return 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns a copy, or null when the index is out of range.
		/// </summary>
		public TrolleyItem TrolleyItem(int i)
		{
			try
			{
				return new TrolleyItem(this[i]);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Ignores records with timer 0 or a positive sync flag. If none remain, tmin stays
		/// long.MaxValue and tmax stays long.MinValue.
		/// </summary>
		public void MinMaxTimer(out long tmin, out long tmax)
		{
			tmin = long.MaxValue;
			tmax = long.MinValue;
			foreach (TrolleyItem i in this)
			{
				if (i.Timer == 0L || i.SyncFlag > 0)
				{
					continue;
				}
				if (i.Timer > tmax)
				{
					tmax = i.Timer;
				}
				if (i.Timer < tmin)
				{
					tmin = i.Timer;
				}
			}
		}

		/// <summary>
		/// Skips trigger start and trigger pause rows. An empty or all-trigger list leaves
		/// double.MaxValue and double.MinValue.
		/// </summary>
		public void MinMaxOdo(out double omin, out double omax)
		{
			omin = double.MaxValue;
			omax = double.MinValue;
			foreach (TrolleyItem i in this)
			{
				if (i.SyncFlag == (int)SyncFlag.TriggerStart || i.SyncFlag == (int)SyncFlag.TriggerPause)
				{
					continue;
				}
				if (i.Odo > omax)
				{
					omax = i.Odo;
				}
				if (i.Odo < omin)
				{
					omin = i.Odo;
				}
			}
		}

		public int FindSyncPoint(SyncFlag flg, string pointName)
		{
			for (int i = 0; i < Count; i++)
			{
				TrolleyItem trolleyItem = this[i];
				if (trolleyItem.SyncFlag != (int)flg)
				{
					continue;
				}
				if (!(trolleyItem.SyncPoint == pointName))
				{
					continue;
				}
				return i;
			}
			return -1;
		}

		/// <summary>
		/// Blank lines are skipped. A non-blank line without a semicolon, or any exception, returns
		/// an empty list with errmsg set. Fewer than two records also yields an empty list but
		/// leaves errmsg untouched.
		/// </summary>
		public static TrolleyItemList ReadFromFile(string file, ref string errmsg)
		{
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			StreamReader streamReader = null;
			try
			{
				streamReader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read));
				string text = "";
				while ((text = streamReader.ReadLine()) != null)
				{
					if (text.Trim().Length <= 0)
					{
						continue;
					}
					if (text.IndexOf(';') < 0)
					{
						errmsg = "error in format";
						streamReader.Close();
						return new TrolleyItemList();
					}
					trolleyItemList.Add(new TrolleyItem(text));
				}
				streamReader.Close();
			}
			catch (Exception ex)
			{
				errmsg = ex.Message;
				if (streamReader != null)
				{
					streamReader.Close();
				}
				trolleyItemList.Clear();
				return trolleyItemList;
			}
			if (trolleyItemList.Count < 2)
			{
				trolleyItemList.Clear();
			}
			return trolleyItemList;
		}

		/// <summary>
		/// Returns the stored item itself, not a copy, and null when the list is empty.
		/// </summary>
		public TrolleyItem TrolleyItemLast()
		{
			if (Count <= 0)
			{
				return null;
			}
			return this[Count - 1];
		}

		/// <summary>
		/// Scans backward and, for each run of consecutive items with the flag, copies only the
		/// run's last item, then reverses to restore order. For example, flags 0,F,F,0,F pick
		/// indexes 4 and 2, which are returned as 2, 4.
		/// </summary>
		public TrolleyItemList ExtractSyncFlagList(SyncFlag flag, bool purged)
		{
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			int num = Count - 1;
			while (num >= 0)
			{
				if (this[num].SyncFlag == (int)flag)
				{
					trolleyItemList.Add(new TrolleyItem(this[num]));
					num--;
					while (num >= 0 && this[num].SyncFlag == (int)flag)
					{
						num--;
					}
				}
				num--;
			}
			trolleyItemList.Reverse();
			return trolleyItemList;
		}

		/// <summary>
		/// Collects every item with a nonzero flag by reference, not as copies.
		/// </summary>
		public TrolleyItemList ExtractSyncFlagList()
		{
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			foreach (TrolleyItem trolleyItem in this)
			{
				if (trolleyItem.SyncFlag != 0)
				{
					trolleyItemList.Add(trolleyItem);
				}
			}
			return trolleyItemList;
		}

		public void Swap(int i, int j)
		{
			TrolleyItem trolleyItem = this[i];
			this[i] = this[j];
			this[j] = trolleyItem;
		}

		public TrolleyItemList Clone()
		{
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			foreach (TrolleyItem item in this)
			{
				trolleyItemList.Add(item);
			}
			return trolleyItemList;
		}

		/// <summary>
		/// Returns NaN on an empty list, unlike ClassTimeInclList, which returns 0.
		/// </summary>
		public double MaxIncl()
		{
			if (Count == 0)
			{
				return double.NaN;
			}
			double num = this[0].Incl;
			foreach (TrolleyItem trolleyItem in this)
			{
				if (trolleyItem.Incl > num)
				{
					num = trolleyItem.Incl;
				}
			}
			return num;
		}

		public double MinIncl()
		{
			if (Count == 0)
			{
				return double.NaN;
			}
			double num = this[0].Incl;
			foreach (TrolleyItem trolleyItem in this)
			{
				if (trolleyItem.Incl < num)
				{
					num = trolleyItem.Incl;
				}
			}
			return num;
		}

		/// <summary>
		/// Expects ascending Odo and inserts before the first item whose Odo is at least odo.
		/// Timer, inclination and gauge are interpolated between neighbours. Before the first item
		/// the timer is 1000 less and after the last it is 1000 more, with that item's values
		/// copied.
		/// </summary>
		public void InsertNewSyncPoint(SyncFlag flag, string name, double odo)
		{
			TrolleyItem _it = new TrolleyItem();
			if (Count == 0)
			{
				_it.SyncFlag = (int)flag;
				_it.SyncPoint = name;
				_it.Odo = odo;
				Add(_it);
				return;
			}
			_it.SyncFlag = (int)flag;
			_it.SyncPoint = name;
			_it.Odo = odo;
			for (int i = 0; i < Count; i++)
			{
				TrolleyItem trolleyItem = this[i];
				if (!(_it.Odo <= trolleyItem.Odo))
				{
					continue;
				}
				if (i == 0)
				{
					_it.Timer = trolleyItem.Timer - 1000L;
					_it.Incl = trolleyItem.Incl;
					_it.Gauge = trolleyItem.Gauge;
				}
				else
				{
					TrolleyItem obj = this[i - 1];
					// This is the fraction along the segment: previous Odo 10 at timer 1000 and
					// next Odo 20 at 3000 give 0.5 for odo 15, so the timer is 2000. Nearly equal
					// Odos use 1 and take the next item's values.
					double num = ((!(System.Math.Abs(trolleyItem.Odo - obj.Odo) < 1E-06)) ? ((_it.Odo - obj.Odo) / (trolleyItem.Odo - obj.Odo)) : 1.0);
					_it.Timer = (long)(obj.Timer + (trolleyItem.Timer - obj.Timer) * num);
					_it.Incl = obj.Incl + (trolleyItem.Incl - obj.Incl) * num;
					_it.Gauge = obj.Gauge + (trolleyItem.Gauge - obj.Gauge) * num;
				}
				Insert(i, _it);
				return;
			}
			TrolleyItem trolleyItem2 = this[Count - 1];
			_it.Timer = trolleyItem2.Timer + 1000L;
			_it.Incl = trolleyItem2.Incl;
			_it.Gauge = trolleyItem2.Gauge;
			Add(_it);
		}

		/// <summary>
		/// Uses the same placement as InsertNewSyncPoint but on a copy of st. Only the timer is
		/// derived; st's other fields are kept.
		/// </summary>
		public void InsertStationPoint(TrolleyItem st)
		{
			TrolleyItem trolleyItem = new TrolleyItem(st);
			if (Count == 0)
			{
				Add(trolleyItem);
				return;
			}
			for (int num = 0; num < Count; num++)
			{
				TrolleyItem trolleyItem2 = this[num];
				if (!(trolleyItem.Odo <= trolleyItem2.Odo))
				{
					continue;
				}
				if (num == 0)
				{
					trolleyItem.Timer = trolleyItem2.Timer - 1000L;
				}
				else
				{
					TrolleyItem trolleyItem3 = this[num - 1];
					double num2 = ((!(System.Math.Abs(trolleyItem2.Odo - trolleyItem3.Odo) < 1E-06)) ? ((trolleyItem.Odo - trolleyItem3.Odo) / (trolleyItem2.Odo - trolleyItem3.Odo)) : 1.0);
					trolleyItem.Timer = (long)(trolleyItem3.Timer + (trolleyItem2.Timer - trolleyItem3.Timer) * num2);
				}
				Insert(num, trolleyItem);
				return;
			}
			TrolleyItem trolleyItem4 = this[Count - 1];
			trolleyItem.Timer = trolleyItem4.Timer + 1000L;
			Add(trolleyItem);
		}

		/// <summary>
		/// Uses only records with sync flag 0 or below and takes the speed of each consecutive pair
		/// whose timer step is positive and under 200000, dividing the step by 1000000. For
		/// example, Odo 1.0 to 1.5 over 100000 gives 5. It outputs the mean and the population
		/// standard deviation, and returns false with both zero when no pair qualifies.
		/// </summary>
		public bool VelocityAndSigma(ref double vel, ref double sigma)
		{
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			for (int i = 0; i < Count; i++)
			{
				if (this[i].SyncFlag <= 0)
				{
					trolleyItemList.Add(new TrolleyItem(this[i]));
				}
			}
			vel = 0.0;
			sigma = 0.0;
			double speedSum = 0.0;
			List<double> speeds = new List<double>();
			for (int j = 0; j < trolleyItemList.Count - 1; j++)
			{
				TrolleyItem trolleyItem = trolleyItemList[j];
				TrolleyItem trolleyItem2 = trolleyItemList[j + 1];
				if (trolleyItem2.Timer - trolleyItem.Timer >= 200000)
				{
					continue;
				}
				double seconds = (trolleyItem2.Timer - trolleyItem.Timer) / 1000000.0;
				if (seconds > 0.0)
				{
					double speed = (trolleyItem2.Odo - trolleyItem.Odo) / seconds;
					speeds.Add(speed);
					speedSum += speed;
				}
			}
			if (speeds.Count == 0)
			{
				return false;
			}
			vel = speedSum / speeds.Count;
			double squareSum = 0.0;
			foreach (double item in speeds)
			{
				squareSum += System.Math.Pow(item - vel, 2.0);
			}
			sigma = System.Math.Sqrt(squareSum / speeds.Count);
			return true;
		}

		/// <summary>
		/// Finds the first TriggerPause record and shifts copies of all records so that its timer
		/// equals timerTrigger; trigger 5000 and found 2000 shift every timer by 3000. err 1 means
		/// the record lies past index 10, and err 2 means none exists or its timer is 0. Both
		/// errors return an empty list.
		/// </summary>
		public static TrolleyItemList SyncTriggerTimes(TrolleyItemList trList, long timerTrigger, ref int err)
		{
			err = 0;
			TrolleyItemList trolleyItemList = new TrolleyItemList();
			long triggerTimer = 0L;
			for (int i = 0; i < trList.Count; i++)
			{
				if (trList[i].SyncFlag != (int)SyncFlag.TriggerPause)
				{
					continue;
				}
				triggerTimer = trList[i].Timer;
				if (i > 10)
				{
					err = 1;
					return trolleyItemList;
				}
				break;
			}
			if (triggerTimer == 0L)
			{
				err = 2;
				return trolleyItemList;
			}
			long shift = timerTrigger - triggerTimer;
			for (int i = 0; i < trList.Count; i++)
			{
				TrolleyItem trolleyItem = new TrolleyItem(trList[i]);
				trolleyItem.Timer += shift;
				trolleyItemList.Add(trolleyItem);
			}
			return trolleyItemList;
		}

		/// <summary>
		/// Filters inclination forward and over the time-reversed sequence, then averages the two
		/// so the filter delay cancels. Only rows with sync flag 0 are filtered, with timers
		/// divided by 1000 for FillSampleLacks. Gap-filler points carry Ixorg -1 and never match a
		/// row.
		/// </summary>
		public TrolleyItemList FilterInclination(double sampleRate, List<double> ListH2)
		{
			ClassTimeInclList classTimeInclList = new ClassTimeInclList();
			for (int num = 0; num < Count; num++)
			{
				TrolleyItem trolleyItem = this[num];
				if (trolleyItem.SyncFlag == 0)
				{
					classTimeInclList.Add(new ClassTimerIncl(num, trolleyItem.Timer / 1000, trolleyItem.Incl));
				}
			}
			ClassTimeInclList classTimeInclList2 = classTimeInclList.FillSampleLacks(sampleRate).ExecuteFilter(ListH2);
			ClassTimeInclList classTimeInclList3 = classTimeInclList.ReverseDirectionAndTime().FillSampleLacks(sampleRate).ExecuteFilter(ListH2)
				.ReverseDirectionAndTime();
			TrolleyItemList trolleyItemList = Clone();
			int j = 0;
			int num2 = 0;
			for (int num = 0; num < trolleyItemList.Count; num++)
			{
				// Clone shares items, so each one is replaced by a copy before its Incl changes;
				// otherwise the source list would be altered.
				TrolleyItem trolleyItem2 = new TrolleyItem(trolleyItemList[num]);
				trolleyItemList[num] = trolleyItem2;
				// The search resumes at the last match because Ixorg rises with the row index.
				// Rows without a match, such as sync rows, keep their inclination.
				for (int k = j; k < classTimeInclList2.Count; k++)
				{
					if (classTimeInclList2[k].Ixorg == num)
					{
						trolleyItem2.Incl = classTimeInclList2[k].Incl;
						j = k;
						break;
					}
				}
				for (int l = num2; l < classTimeInclList3.Count; l++)
				{
					if (classTimeInclList3[l].Ixorg == num)
					{
						trolleyItem2.Incl = (trolleyItem2.Incl + classTimeInclList3[l].Incl) / 2.0;
						num2 = l;
						break;
					}
				}
			}
			return trolleyItemList;
		}

		/// <summary>
		/// Exchange sort into ascending Odo: each pass swaps any later item with a smaller Odo into
		/// slot num, which ends with the smallest remaining value. It runs in quadratic time, and
		/// equal values are not swapped.
		/// </summary>
		public void SortByOdo()
		{
			int num = 0;
			while (true)
			{
				if (num >= Count - 1)
				{
					return;
				}
				int num2 = num + 1;
				while (true)
				{
					if (num2 >= Count)
					{
						num++;
						break;
					}
					if (this[num].Odo > this[num2].Odo)
					{
						TrolleyItem trolleyItem = this[num];
						this[num] = this[num2];
						this[num2] = trolleyItem;
					}
					num2++;
				}
			}
		}

		/// <summary>
		/// List.Sort is not stable, so items with equal inclination may change order.
		/// </summary>
		public void SortByIncl(bool sortdown)
		{
			if (!sortdown)
			{
				Sort(new InclCompareUp());
			}
			else
			{
				Sort(new InclCompareDown());
			}
		}
	}
}
