using System.Collections.Generic;

namespace System.Collections
{
	/// <summary>
	/// Mit dieser Klasse können Objekte angeordnet werden, insbesondere für Drop-Downlisten.
	/// </summary>
	public class NumericComparer : IComparer
	{
		#region public NumericComparer()
		public NumericComparer()
		{
		}
		#endregion

		#region public int Compare(object x, object y)
		/// <summary>
		/// Only string pairs are compared; any other pair returns -1 even for equal objects, which
		/// gives no consistent order.
		/// </summary>
		public int Compare(object x, object y)
		{
			if (x is string s1 && y is string)
				return StringLogicalComparer.Compare((string)x, (string)y);

			return -1;
		}
		#endregion
	}
}
