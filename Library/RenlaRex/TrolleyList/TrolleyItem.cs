/*
 * Represents one trolley record with sync flag, sync point name, timer, odometer, inclination and
 * gauge, read from and written to semicolon-separated lines in that field order. ToCSV gives
 * compact output and ToList gives fixed-width columns. Both write the numeric fields with five
 * decimals and dots.
 */
using System;
using System.Text;

namespace RenlaRex.TrolleyList
{
	public class TrolleyItem
	{
		private int _syncflag;

		private string _syncpoint = string.Empty;

		private long _timer;

		private double _odo;

		private double _incl;

		private double _gauge;

		public int SyncFlag
		{
			get
			{
				return _syncflag;
			}
			set
			{
				_syncflag = value;
			}
		}

		public string SyncPoint
		{
			get
			{
				return _syncpoint;
			}
			set
			{
				_syncpoint = value;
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

		public double Odo
		{
			get
			{
				return _odo;
			}
			set
			{
				_odo = value;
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

		public double Gauge
		{
			get
			{
				return _gauge;
			}
			set
			{
				_gauge = value;
			}
		}

		public TrolleyItem()
		{
		}

		/// <summary>
		/// Copies every field. The string is shared, which has no effect because strings are
		/// immutable.
		/// </summary>
		public TrolleyItem(TrolleyItem it)
		{
			_syncflag = it.SyncFlag;
			_syncpoint = it.SyncPoint;
			_timer = it.Timer;
			_odo = it.Odo;
			_incl = it.Incl;
			_gauge = it.Gauge;
		}

		public TrolleyItem Clone()
		{
			return new TrolleyItem(this);
		}

		/// <summary>
		/// Starts from all-zero defaults, so a short or unparsable line still yields a record. A
		/// line with fewer than five fields keeps all the defaults.
		/// </summary>
		public TrolleyItem(string line)
		{
			_syncflag = 0;
			_syncpoint = string.Empty;
			_timer = 0L;
			_odo = 0.0;
			_incl = 0.0;
			_gauge = 0.0;
			string[] array = line.Split(';');
			if (array.Length >= 5)
			{
				// Fields are assigned in order, so a conversion failure stops at that field.
				// Earlier fields keep their parsed values and later ones stay at their defaults.
				try
				{
					_syncflag = Convert.ToInt32(array[0]);
					_syncpoint = array[1];
					_timer = Convert.ToInt64(array[2]);
					_odo = Format.ToDouble(array[3]);
					_incl = Format.ToDouble(array[4]);
					_gauge = Format.ToDouble(array[5]);
				}
				catch (Exception)
				{
				}
			}
		}

		public string ToCSV()
		{
			string arg = SyncFlag.ToString();
			string syncPoint = SyncPoint;
			string arg2 = Timer.ToString();
			string text = Format.decPlaces(Odo, 5).Replace(',', '.');
			string text2 = Format.decPlaces(Incl, 5).Replace(',', '.');
			string text3 = Format.decPlaces(Gauge, 5).Replace(',', '.');
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(arg).Append(';').Append(syncPoint)
				.Append(';')
				.Append(arg2)
				.Append(';')
				.Append(text)
				.Append(';')
				.Append(text2)
				.Append(';')
				.Append(text3);
			return stringBuilder.ToString();
		}

		public string ToList()
		{
			string text = SyncFlag.ToString();
			string syncPoint = SyncPoint;
			string text2 = Timer.ToString();
			string text3 = Format.decPlaces(Odo, 5).Replace(',', '.');
			string text4 = Format.decPlaces(Incl, 5).Replace(',', '.');
			string text5 = Format.decPlaces(Gauge, 5).Replace(',', '.');
			// Right-aligns the columns to widths 3, 20, 14, 12, 12 and 12, still separated by
			// semicolons.
			return string.Format("{0,3};{1,20};{2,14};{3,12};{4,12};{5,12}", text, syncPoint, text2, text3, text4, text5);
		}
	}
}
