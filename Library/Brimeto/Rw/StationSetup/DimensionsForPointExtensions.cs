/*
 * Splits a DimensionsForPoint value into each declared member whose bits are all set in it,
 * including any zero-valued member.
 */
using System;
using System.Collections.Generic;

namespace Brimeto.Rw.StationSetup
{
	public static class DimensionsForPointExtensions
	{
		public static IEnumerable<DimensionsForPoint> GetFlags(this DimensionsForPoint input)
		{
			foreach (DimensionsForPoint value in Enum.GetValues(input.GetType()))
				if (input.HasFlag(value))
					yield return value;
		}
	}
}
