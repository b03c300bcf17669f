using AlneLor.TalvoDor.Constants;

namespace AlneLor.Conversions
{
	public static class DbValueConversions
	{
		/// <summary>
		/// The value to store: a NaN is stored as the unset marker.
		/// </summary>
		public static double ToDb(this double value)
		{
			return Values.IsNan(value) ? Values.UNSET : value;
		}
	}
}
