/*
 * Finds a target key in a list that is sorted ascending or descending by a selected key. The
 * whole-list overload delegates to the ranged one, which returns the match index or the complement
 * of the insertion point.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Brimeto.Rw.Core
{
	public static class BinarySearchExtensions
	{
		public static Int32 BinarySearch <T, TSearch>(this IList <T> list, TSearch targetValue, Func <T, TSearch> selector) where TSearch : IComparable
		{
			if ( list == null )
				throw new ArgumentNullException () ;

			var lowIndex = 0 ;
			var highIndex = list.Count - 1 ;
			return BinarySearch <T, TSearch>( list, targetValue, selector, lowIndex, highIndex ) ;
		}

		public static Int32 BinarySearch <T, TSearch>(this IList <T> list, TSearch targetValue, Func <T, TSearch> selector, Int32 low, Int32 high) where TSearch : IComparable
		{
			if ( list == null )
				throw new ArgumentNullException () ;

			var elements = list.Count ;
			// An empty list returns -1, which is ~0, before the range checks run.
			if ( elements == 0 )
				return -1 ;

			if ( low < 0 || low >= elements )
				throw new ArgumentOutOfRangeException ( "low" ) ;

			if ( high < low || high >= elements )
				throw new ArgumentOutOfRangeException ( "high" ) ;

			var comparer = Comparer <TSearch>.Default ;
			// The sign of the last key compared with the first key gives the sort direction. A
			// negative sign flips every later comparison so descending lists work.
			var direction = comparer.Compare ( selector ( list[elements - 1] ), selector ( list[0] ) ) ;
			// If both end keys are equal, the list is searched as ascending.
			if ( direction == 0 )
				direction = 1 ;
			while ( low <= high )
			{
				// Shifting the sum as unsigned halves it correctly even when high + low exceeds
				// Int32.MaxValue.
				var middle = (int) ( (uint) ( high + low ) >> 1 ) ;
				var middleItem = selector ( list[middle] ) ;

				var comparison = direction * comparer.Compare ( targetValue, middleItem ) ;
				if ( comparison == 0 )
					return middle ;
				
				if ( comparison > 0 )
					low = middle + 1 ;
				else
					high = middle - 1 ;
			}

			// The result is negative when there is no match. For example, a target between the
			// keys at indexes 1 and 2 ends with low = 2 and returns -3.
			return ~low ;
		}
	}
}
