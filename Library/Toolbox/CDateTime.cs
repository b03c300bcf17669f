using System;

namespace Toolbox
{
	/// <summary>
	/// Both differences are dt2 minus dt1, so the result is positive when dt2 is later; the Kind of
	/// either DateTime is ignored.
	/// </summary>
	public class CDateTime
	{
		/// <summary>
		/// Returns Difference of two times in Ticks from dt2 to dt1
		/// </summary>
		/// <param name="dt1">first datetime</param>
		/// <param name="dt2">analog to ticks second datetime</param>
		/// <returns>long difference in ticks</returns>
		public static long DiffTicks(DateTime dt1, DateTime dt2)
		{
			return dt2.Ticks - dt1.Ticks;
		}
		/// <summary>
		/// Returns Difference of two times in minutes from dt2 to dt1
		/// </summary>
		/// <param name="dt1">first datetime</param>
		/// <param name="dt2">analog to ticks second datetime</param>
		/// <returns>long difference in minutes</returns>
		public static long DiffMinutes(DateTime dt1, DateTime dt2)
		{
			// One tick is 100 ns, so 600000000 ticks make one minute; integer division truncates
			// toward zero, and 90 s gives 1.
			return Convert.ToInt64((dt2.Ticks - dt1.Ticks)/(600000000)); // 600000000 = Zeitfaktor Min
		}
	}
}
