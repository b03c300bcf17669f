/*
 * One sample pairing an index into a source list with a timer and an inclination. ToList writes it
 * as timer;value with four decimals and any comma turned into a dot.
 */
using System;

namespace RenlaRex.TrolleyList
{
	public class ClassTimerIncl
	{
		private int _ixorg;

		private long _timer;

		private double _incl;

		public int Ixorg
		{
			get
			{
				return _ixorg;
			}
			set
			{
				_ixorg = value;
			}
		}

		public long Timer
		{
			get
			{
				return _timer;
			}
			set
			{
				_timer = value;
			}
		}

		public double Incl
		{
			get
			{
				return _incl;
			}
			set
			{
				_incl = value;
			}
		}

		public ClassTimerIncl(ClassTimerIncl it)
		{
			_ixorg = it.Ixorg;
			_timer = it.Timer;
			_incl = it.Incl;
		}

		public ClassTimerIncl(int ix, long t, double inc)
		{
			_ixorg = ix;
			_timer = t;
			_incl = inc;
		}

		public string ToList()
		{
			return Timer.ToString() + ";" + Format.decPlaces(Incl, 4).Replace(',', '.');
		}
	}
}
