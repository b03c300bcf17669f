/*
 * Plain data records for a route alignment: horizontal elements, vertical points (station, height,
 * radius), cant values, a nominal profile index and gauge expansion. Every type only stores values
 * and does no calculation or validation. The parameterless constructors set every double to NaN
 * and every element type to None, so an unfilled record can be told apart from a real zero. The
 * full constructors copy their arguments unchanged, and the properties read and write the backing
 * fields directly.
 */
using System;
namespace IxmeTix
{
	public class CAlignmStruct
	{
		public CAlignmStruct()
		{
		}

		/// <summary>
		/// Mixes explicit and implicit values; an implicit member takes the previous member's value
		/// plus one, so Gerade through Bloss are 0 to 4.
		/// </summary>
		public enum AlignmentElement
		{
			//'Type of horizontal alignm element
			Gerade,
			Kreisbogen,
			Klothoide,
			Parabel,
			Bloss,
			/// <summary>
			/// Trassenende and None get fixed values out of order, so Sinusoide restarting at 5
			/// does not collide with them.
			/// </summary>
			Trassenende = 9,
			None = 99,
			Sinusoide = 5,
			Richtungsknick = 6,
			Stationssprung = 7,
			/// <summary>
			/// KubParabel follows Stationssprung = 7 and so is 8, the same number
			/// CCommon.ART_KURVELE uses for ART_CubS.
			/// </summary>
			KubParabel,
			Cosinusoide = 10,
			KubParabel_Gr = 11,
			/// <summary>
			/// SCHRAMM1 follows KubParabel_Gr = 11 and so is 12.
			/// </summary>
			SCHRAMM1,
			Bloss1f = 13,
			/// <summary>
			/// WienerBogen follows Bloss1f = 13 and so is 14; the next five members count on to
			/// Cubic_Parabola_MX = 19.
			/// </summary>
			WienerBogen,
			KubParabel_Korea,
			KubParabel_Italien,
			KubParabel_NewSouthWales,
			Cubic_Spiral,
			Cubic_Parabola_MX,
			/// <summary>
			/// These aliases share numbers with earlier members (null_value 99, straight 0,
			/// clothoide 2, wiener_bogen 14), so converting such a value back to a name may give
			/// either spelling.
			/// </summary>
			null_value = None,
			straight = Gerade,
			clothoide = Klothoide,
			wiener_bogen = WienerBogen,
			revers_clothoide = 22,
			revers_wiener_bogen = 23,
			wiener_sule = 29
		}

		public class HorAlignment
		{
			/// <summary>
			/// NaN means "not set"; because NaN never equals itself, callers must test with
			/// double.IsNaN rather than ==.
			/// </summary>
			public HorAlignment()
			{
				this.dBearing = double.NaN;
				this.dEast = double.NaN;
				this.myElement = CAlignmStruct.AlignmentElement.None;
				this.dEndradius = double.NaN;
				this.dLength = double.NaN;
				this.dNorth = double.NaN;
				this.dStartRadius = double.NaN;
				this.dStation = double.NaN;
				this.dParameter = double.NaN;
			}

			/// <summary>
			/// This overload has no parameter argument, so Parameter stays NaN.
			/// </summary>
			public HorAlignment(double Station, double East, double North, double Bearing, CAlignmStruct.AlignmentElement Type, double Length, double StartRadius, double Endradius)
			{
				this.dBearing = Bearing;
				this.dEast = East;
				this.myElement = Type;
				this.dEndradius = Endradius;
				this.dLength = Length;
				this.dNorth = North;
				this.dStartRadius = StartRadius;
				this.dStation = Station;
				this.dParameter = double.NaN;
			}

			/// <summary>
			/// Same as the eight-argument form, but also stores Parameter.
			/// </summary>
			public HorAlignment(double Station, double East, double North, double Bearing, CAlignmStruct.AlignmentElement Type, double Length, double StartRadius, double Endradius, double Parameter)
			{
				this.dBearing = Bearing;
				this.dEast = East;
				this.myElement = Type;
				this.dEndradius = Endradius;
				this.dLength = Length;
				this.dNorth = North;
				this.dStartRadius = StartRadius;
				this.dStation = Station;
				this.dParameter = Parameter;
			}

			public double Station
			{
				get
				{
					return this.dStation;
				}
				set
				{
					this.dStation = value;
				}
			}

			public double East
			{
				get
				{
					return this.dEast;
				}
				set
				{
					this.dEast = value;
				}
			}

			public double North
			{
				get
				{
					return this.dNorth;
				}
				set
				{
					this.dNorth = value;
				}
			}

			public double Bearing
			{
				get
				{
					return this.dBearing;
				}
				set
				{
					this.dBearing = value;
				}
			}

			public CAlignmStruct.AlignmentElement Element
			{
				get
				{
					return this.myElement;
				}
				set
				{
					this.myElement = value;
				}
			}

			public double Length
			{
				get
				{
					return this.dLength;
				}
				set
				{
					this.dLength = value;
				}
			}

			public double StartRadius
			{
				get
				{
					return this.dStartRadius;
				}
				set
				{
					this.dStartRadius = value;
				}
			}

			public double Endradius
			{
				get
				{
					return this.dEndradius;
				}
				set
				{
					this.dEndradius = value;
				}
			}

			public double Parameter
			{
				get
				{
					return this.dParameter;
				}
				set
				{
					this.dParameter = value;
				}
			}

			/// <summary>
			/// Only the constructors and the properties above write these fields.
			/// </summary>
			private double dBearing;
			private double dEast;
			private CAlignmStruct.AlignmentElement myElement;
			private double dEndradius;
			private double dLength;
			private double dNorth;
			private double dStartRadius;
			private double dStation;
			private double dParameter;
		}

		/// <summary>
		/// A vertical alignment point: the height and radius that apply at one station.
		/// </summary>
		public class VertAlignment
		{
			public VertAlignment()
			{
				this.dHeight = double.NaN;
				this.dRadius = double.NaN;
				this.dStation = double.NaN;
			}

			/// <summary>
			/// Arguments are Station, Height, Radius, but the fields are assigned in a different
			/// order; each one still receives its own value.
			/// </summary>
			public VertAlignment(double Station, double Height, double Radius)
			{
				this.dHeight = Height;
				this.dRadius = Radius;
				this.dStation = Station;
			}

			public double Station
			{
				get
				{
					return this.dStation;
				}
				set
				{
					this.dStation = value;
				}
			}

			public double Height
			{
				get
				{
					return this.dHeight;
				}
				set
				{
					this.dHeight = value;
				}
			}

			public double Radius
			{
				get
				{
					return this.dRadius;
				}
				set
				{
					this.dRadius = value;
				}
			}

			private double dHeight;
			private double dRadius;
			private double dStation;
		}

		/// <summary>
		/// Holds cant and lateral distance for each side at one station, plus the element type of
		/// that section.
		/// </summary>
		public class CantAlignment
		{
			public CantAlignment()
			{
				this.dCantLeft = double.NaN;
				this.dCantRight = double.NaN;
				this.myElement = CAlignmStruct.AlignmentElement.None;
				this.dLateralDistanceLeft = double.NaN;
				this.dLateralDistanceRight = double.NaN;
				this.dStation = double.NaN;
			}

			/// <summary>
			/// Arguments come in left pair then right pair (cant, lateral distance) after the
			/// station, with the element type last.
			/// </summary>
			public CantAlignment(double Station, double CantLeft, double LateralDistanceLeft, double CantRight, double LateralDistanceRight, CAlignmStruct.AlignmentElement Element)
			{
				this.dCantLeft = CantLeft;
				this.dCantRight = CantRight;
				this.myElement = Element;
				this.dLateralDistanceLeft = LateralDistanceLeft;
				this.dLateralDistanceRight = LateralDistanceRight;
				this.dStation = Station;
			}

			public double Station
			{
				get
				{
					return this.dStation;
				}
				set
				{
					this.dStation = value;
				}
			}

			public double LateralDistanceLeft
			{
				get
				{
					return this.dLateralDistanceLeft;
				}
				set
				{
					this.dLateralDistanceLeft = value;
				}
			}

			public double LateralDistanceRight
			{
				get
				{
					return this.dLateralDistanceRight;
				}
				set
				{
					this.dLateralDistanceRight = value;
				}
			}

			public double CantLeft
			{
				get
				{
					return this.dCantLeft;
				}
				set
				{
					this.dCantLeft = value;
				}
			}

			public double CantRight
			{
				get
				{
					return this.dCantRight;
				}
				set
				{
					this.dCantRight = value;
				}
			}

			public CAlignmStruct.AlignmentElement Element
			{
				get
				{
					return this.myElement;
				}
				set
				{
					this.myElement = value;
				}
			}

			private double dCantLeft;
			private double dCantRight;
			private CAlignmStruct.AlignmentElement myElement;
			private double dLateralDistanceLeft;
			private double dLateralDistanceRight;
			private double dStation;
		}

		/// <summary>
		/// Has the same fields and constructors as CantAlignment but no properties, so the stored
		/// values cannot be read from outside the class.
		/// </summary>
		public class NominalProfilIndex
		{
			public NominalProfilIndex()
			{
				this.dCantLeft = double.NaN;
				this.dCantRight = double.NaN;
				this.myElement = CAlignmStruct.AlignmentElement.None;
				this.dLateralDistanceLeft = double.NaN;
				this.dLateralDistanceRight = double.NaN;
				this.dStation = double.NaN;
			}

			public NominalProfilIndex(double Station, double CantLeft, double LateralDistanceLeft, double CantRight, double LateralDistanceRight, CAlignmStruct.AlignmentElement Element)
			{
				this.dCantLeft = CantLeft;
				this.dCantRight = CantRight;
				this.myElement = Element;
				this.dLateralDistanceLeft = LateralDistanceLeft;
				this.dLateralDistanceRight = LateralDistanceRight;
				this.dStation = Station;
			}

			private double dCantLeft;
			private double dCantRight;
			private CAlignmStruct.AlignmentElement myElement;
			private double dLateralDistanceLeft;
			private double dLateralDistanceRight;
			private double dStation;
		}

		/// <summary>
		/// Holds the left and right gauge expansion that applies at one station.
		/// </summary>
		public class GaugeExpansion
		{
			public GaugeExpansion()
			{
				this.station = double.NaN;
				this.expansionLeft = double.NaN;
				this.expansionRight = double.NaN;
			}

			/// <summary>
			/// Arguments are copied unchanged; passing NaN keeps a side marked as having no value.
			/// </summary>
			public GaugeExpansion(double Station, double ExpansionLeft, double ExpansionRight)
			{
				this.station = Station;
				this.expansionLeft = ExpansionLeft;
				this.expansionRight = ExpansionRight;
			}

			public double Station
			{
				get
				{
					return this.station;
				}
				set
				{
					this.station = value;
				}
			}

			public double ExpansionLeft
			{
				get
				{
					return this.expansionLeft;
				}
				set
				{
					this.expansionLeft = value;
				}
			}

			public double ExpansionRight
			{
				get
				{
					return this.expansionRight;
				}
				set
				{
					this.expansionRight = value;
				}
			}

			private double station;
			private double expansionLeft;
			private double expansionRight;
		}
	}
}
