using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace System.Collections.Generic
{
	/// <summary>
	/// Orders points along a line; each Sort overload returns null when no enabled mode could order
	/// the input.
	/// </summary>
	public static class LinePointSortingExtensions
	{
		[Flags]
		public enum LinePointSortMode
		{
			LinePointSortModeSimple = 1,
			LinePointSortModeAdvanced = 2,
			/// <summary>
			/// Auto is Simple | Advanced, so both run and the advanced pass starts from the simple
			/// result.
			/// </summary>
			LinePointSortModeAuto = 3,
		}

		public static List <Point2D> Sort ( this List<Point2D> list, LinePointSortMode sortMode )
		{
			return list.Sort ( a => new Point3D ( a.X, a.Y, 0 ), sortMode ) ;
		}

		public static List <Point3D> Sort ( this List<Point3D> list, LinePointSortMode sortMode )
		{
			return list.Sort ( a => a, sortMode ) ;
		}

		public static List <T> Sort <T> ( this List<T> list, Func <T, Point3D> convert, LinePointSortMode sortMode )
		{
			bool canDo = false ;
			var result = list.ToList () ;

			//searchin simple sorting - back and forth :)

			if ( ( sortMode & LinePointSortMode.LinePointSortModeSimple ) == LinePointSortMode.LinePointSortModeSimple )
			{
				var temp = result.DoSimpleSorting ( convert ) ;

				if ( temp != null )
				{
					result = temp ;
					canDo = true ;
				}
			}

			if ( ( sortMode & LinePointSortMode.LinePointSortModeAdvanced ) == LinePointSortMode.LinePointSortModeAdvanced )
			{
				var temp = result.DoAdvanceSorting ( convert ) ;
				if ( temp != null )
				{
					result = temp ;
					canDo = true ;
				}
			}

			// With fewer than three items the chosen mode returns the list unchanged, so canDo is
			// still true.
			return canDo ? result : null ;
		}


		#region SimpleSorting

		static List <T0> DoSimpleSorting <T0> ( this List<T0> list, Func <T0, Point3D> convert )
		{
			var count = list.Count ;
			if ( count < 3 )
				return list ; //this algorithm is not working correctly.

			// ToDictionary throws on two items that convert to the same point, so duplicate
			// coordinates are rejected.
			var dic = list.ToDictionary ( convert ) ;
			{
				//algorithm is comparing distances from <start to point> and <stop to point>
				//if they are the same it couldn't say witch one is before and which one is afrer.

				var undef = dic.Keys.Any ( a=> a.IsUndefined );
				if ( undef )
					throw new ArgumentException ("Resection line have undefined coordinates"); 
			}

			var keyValue = dic.First ();
			// The farthest point from the first one must already be last, otherwise the line from
			// start to end would not span the set.
			var keyValue2 = dic.OrderBy ( a => keyValue.Key.Distance2D ( a.Key ) ).Last ();

			if ( keyValue2.Key != dic.Last ().Key )
				return null ; // the farthest point from the start is not the last one, so the points can't be ordered along the start-end line

			if ( keyValue.Key == keyValue2.Key )
				return null ; // All the points on the same distance from the start

			//we have at least 3 elements in list

			var line = new Line3D ( keyValue.Key, keyValue2.Key ) ;

			// A negative projection lies before the start point and cannot be placed, so any such
			// point gives up on simple sorting.
			var distance = dic.Select ( a => line.ProjectedDistance ( a.Key ) ).Count ( a => a < 0 ) ;
			if ( distance > 0 )
				return null ; //we have some minus distances we are not able to distinguish that point order code-wise.

			var result = dic.Select ( KV => new KeyValuePair <double, T0>( line.ProjectedDistance ( KV.Key ), KV.Value ) ).OrderBy ( KV => KV.Key ).Select ( KV => KV.Value ).ToList () ;
			return result ;
		}

		#endregion

		#region AdvancedSorting

		static List <T0> DoAdvanceSorting <T0> ( this List<T0> list, Func <T0, Point3D> convert )
		{
			var count = list.Count ;
			if ( count < 3 )
				return list ; //this algorithm is not working correctly.

			var retVal = new LinkedList <KeyValuePair <Point3D, T0>>() ;
			var dic = list.ToDictionary ( convert ) ;
			{
				//algorithm is comparing distances from <start to point> and <stop to point>
				//if they are the same it couldn't say witch one is before and which one is afrer.

				var undef = dic.Keys.Any ( a=> a.IsUndefined );
				if ( undef )
					throw new ArgumentException ("Resection line have undefined coordinates"); 
			}

			retVal.AddFirst ( dic.First () );
			var temp = list.ToDictionary ( convert ) ;
			temp.Remove ( dic.First ().Key ) ;

			while ( temp.Count > 0 )
			{
				// Takes the remaining point nearest to the current tail, then attaches it to
				// whichever end of the chain it is closer to.
				var first = temp.OrderBy ( a => retVal.Last ().Key.Distance2D ( a.Key ) ).First () ;

				if ( first.Key.Distance2D ( retVal.First ().Key ) < first.Key.Distance2D ( retVal.Last ().Key ) )
					retVal.AddFirst ( first ) ;
				else
					retVal.AddLast ( first ) ;

				temp.Remove ( first.Key ) ;
			}


			// If the original first point ended up second to last, the chain grew mostly in front
			// of it, so the whole chain is reversed to keep it near the start.
			var itemToflip = retVal.Select ( ( a, b ) => new{ Item = a, Index = b } ).Where ( a => a.Item.Key == dic.First ().Key ).First() ;

			if ( ( itemToflip.Index > 0 ) && ( retVal.Count - itemToflip.Index == 2 ) )
				return retVal.Reverse().Select( a=> a.Value ).ToList() ;

			return retVal.Select( a=> a.Value ).ToList() ;
		}

		#endregion
	}
}
