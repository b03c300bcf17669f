/*
 * Cuts horizontal, vertical and cant alignment element lists down to the elements covering a
 * chainage range, plus nearby context elements. Each overload treats an element as spanning from
 * its own Station to the next element's Station and keeps elements whose span overlaps the range.
 * The element before the first kept one is added too, and the horizontal and cant overloads may
 * add one more before it. Following elements are appended after the range, while the horizontal
 * overload instead ends the list with generated straights.
 */
using TortaDex;
using JalneLin.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using ctElementType = TortaDex.AlignmentElement;

namespace JalneLin.Calculations {

	public class AlignmentTrim {

		/// <summary>
		/// Gon in one radian (200/π), used to turn bearings held in gon into radians for Math.Sin
		/// and Math.Cos.
		/// </summary>
		private const double GonPerRadian = 63.66197723675813;

		public static List<HorAlignment> GetTrimmedList(List<HorAlignment> fullAxElementList,
																										double startChainage, double endChainage) {

			var returnList = new List<HorAlignment>();
			int lastIndex = fullAxElementList.Count - 1;
			// With fewer than two elements no span has a following element, so the result is
			// empty.
			if (lastIndex <= 0) {
				return returnList;
			}

			bool buildupStraightAlongCurveNeeded = false;
			int inTrimmedSectionSortedIndex = 0;
			// Last non-zero StartRadius seen while scanning; only its sign is used later, and the
			// default gives +1 when every radius is zero.
			double radius = 100000; //eitherSide Radius
			bool firstPassMode = true;
			bool secondPassModeOtherRadius = false;
			HorAlignment lastTrimmedSection = null;
			for (int g = 0; g < lastIndex; g++) {
				var s = fullAxElementList[g];
				var next = fullAxElementList[g + 1];
				if (Math.Abs(s.StartRadius) > 1e-6) {
					radius = s.StartRadius; //eitherSide
				}

				// Stations 0, 100, 200, 300 with range 150 to 250: elements 100 and 200 overlap,
				// and element 0 joins as the one before.
				if (startChainage < next.Station && endChainage >= s.Station) {

					if (firstPassMode) {
						firstPassMode = false;
						if (g > 0) {
							var extraBefore = fullAxElementList[g - 1];
							// If the preceding element is SpiralStart or PIPoint, the one before
							// it is also pulled in when it matches too, landing ahead of
							// extraBefore.
							if (extraBefore.Element == ctElementType.SpiralStart
								|| extraBefore.Element == ctElementType.PIPoint) {
								if (g > 1) {
									var onlyIfSpiralStart = fullAxElementList[g - 2];
									if (onlyIfSpiralStart.Element == ctElementType.SpiralStart
										|| onlyIfSpiralStart.Element == ctElementType.PIPoint) {
										returnList.Add(onlyIfSpiralStart);
									}
								}
							}
							returnList.Add(extraBefore);
						}

					}
					returnList.Add(s);
					lastTrimmedSection = s;
					inTrimmedSectionSortedIndex = g;
					// Once any kept element passes AlignTools.ElemTypeIsCurve the flag stays true,
					// which later suppresses the generated short straight.
					if (!buildupStraightAlongCurveNeeded) {
						buildupStraightAlongCurveNeeded = AlignTools.ElemTypeIsCurve(s.Element);
					}
				}
				else if (returnList.Count > 0) {
					// The first element past the range is kept as well, setting the flag if it or
					// the last kept element passes the curve test; the next out-of-range element
					// stops the scan.
					if (!secondPassModeOtherRadius && lastTrimmedSection != null) {
						bool otherRadius = AlignTools.ElemTypeIsCurve(lastTrimmedSection.Element)
							|| AlignTools.ElemTypeIsCurve(s.Element);
						secondPassModeOtherRadius = true;

						returnList.Add(s);
						lastTrimmedSection = s;
						inTrimmedSectionSortedIndex = g;
						if (!buildupStraightAlongCurveNeeded) {
							buildupStraightAlongCurveNeeded = otherRadius;
						}
					}
					else {
						//end of trimmed connected added sections
						lastTrimmedSection = null;
						break;
					}
				}

			}

			// Tail uses the position of the element just after the last kept one and the last kept
			// element's bearing; nothing is added when no such element exists.
			if (inTrimmedSectionSortedIndex + 1 < fullAxElementList.Count) {
				if (returnList.Count > 0) {

					var lastse = returnList[returnList.Count - 1];
					var element = fullAxElementList[inTrimmedSectionSortedIndex + 1];
					double sta = element.Station;
					double eas = element.East;
					double nor = element.North;
					double bea = lastse.Bearing;

					// Without the flag a 0.01-long HASStraight is appended with radius 100000
					// carrying the tracked radius's sign, so -500 gives -100000.
					if (!buildupStraightAlongCurveNeeded) {
						//generate new addition
						double straightBuilder_length = 0.01;
						double straightBuilder_radius = 100000d
																					* Math.Sign(radius);
						var straightBuilder_ele = new HorAlignment(sta, eas, nor, bea,
																													 ctElementType.HASStraight,
																													 straightBuilder_length,
																													 straightBuilder_radius,
																													straightBuilder_radius);
						returnList.Add(straightBuilder_ele);

						// East grows by length·sin and north by length·cos of the bearing; 100 gon
						// is 1.5708 rad, giving east +0.01 and north +0.
						double northing = straightBuilder_length
								* Math.Sin(bea / GonPerRadian);
						double easting = straightBuilder_length
								* Math.Cos(bea / GonPerRadian);
						sta = sta + straightBuilder_length;
						eas = eas + northing;
						nor = nor + easting;
					}
					// lastse predates the added straight, so this tests the last kept element;
					// unless it is EOS a zero-length HASStraight closes the list at the possibly
					// advanced position.
					if (lastse.Element != ctElementType.EOS) {
						HorAlignment eosEle = new HorAlignment(sta, eas, nor, bea, ctElementType.HASStraight, 0, 0, 0);
						returnList.Add(eosEle);
					}
				}
			}
			return returnList;
		}

		public static List<VertAlignment> GetTrimmedList(List<VertAlignment> fullVaElementList,
																								 double startChainage, double endChainage) {

			var returnList = new List<VertAlignment>();
			int count = fullVaElementList.Count;
			bool firstPassMode = true;
			int inTrimmedSectionSortedIndex = 0;
			// Unlike the horizontal overload this scan never stops early, so every overlapping
			// element anywhere in the list is kept.
			for (int w = 0; w < count; w++) {
				var s = fullVaElementList[w];
				// For the final element next is itself, so it counts only when startChainage <
				// Station <= endChainage.
				var next = s;
				if (w + 1 < count) {
					next = fullVaElementList[w + 1];
				}

				if (startChainage < next.Station && endChainage >= s.Station) {

					if (firstPassMode) {
						firstPassMode = false;
						if (w > 0) {
							var extraBefore = fullVaElementList[w - 1];
							returnList.Add(extraBefore);
						}
					}

					returnList.Add(s);
					inTrimmedSectionSortedIndex = w;
				}
			}

			// Up to two elements after the last kept one are appended, fewer near the list's end.
			if (returnList.Count > 0 && inTrimmedSectionSortedIndex + 1 < count) {
				VertAlignment addFunnel1 = fullVaElementList[inTrimmedSectionSortedIndex + 1];
				returnList.Add(addFunnel1);

				if (inTrimmedSectionSortedIndex + 2 < count) {
					returnList.Add(fullVaElementList[inTrimmedSectionSortedIndex + 2]);
				}
			}

			return returnList;
		}

		public static List<CantAlignment> GetTrimmedList(List<CantAlignment> fullCaElementList,
																										 double startChainage, double endChainage) {

			var returnList = new List<CantAlignment>();
			int count = fullCaElementList.Count;
			bool firstPassMode = true;
			int inTrimmedSectionSortedIndex = 0;
			// Same overlap scan as the vertical overload, with the horizontal overload's two-step
			// SpiralStart/PIPoint lookback before the first kept element.
			for (int b = 0; b < count; b++) {
				var s = fullCaElementList[b];
				var next = s;
				if (b + 1 < count) {
					next = fullCaElementList[b + 1];
				}

				if (startChainage < next.Station && endChainage >= s.Station) {
					if (firstPassMode) {
						firstPassMode = false;
						if (b > 0) {
							var extraBefore = fullCaElementList[b - 1];
							if (extraBefore.Element == ctElementType.SpiralStart
								|| extraBefore.Element == ctElementType.PIPoint) {
								if (b > 1) {
									var onlyIfSpiralStart = fullCaElementList[b - 2];
									if (onlyIfSpiralStart.Element == ctElementType.SpiralStart
										|| onlyIfSpiralStart.Element == ctElementType.PIPoint) {
										returnList.Add(onlyIfSpiralStart);
									}
								}
							}
							returnList.Add(extraBefore);
						}
					}
					returnList.Add(s);
					inTrimmedSectionSortedIndex = b;
				}
			}

			if (returnList.Count > 0 && inTrimmedSectionSortedIndex + 1 < count) {
				CantAlignment addFunnel1 = fullCaElementList[inTrimmedSectionSortedIndex + 1];
				returnList.Add(addFunnel1);
				if (inTrimmedSectionSortedIndex + 2 < count) {
					CantAlignment addFunnel2 = fullCaElementList[inTrimmedSectionSortedIndex + 2];
					returnList.Add(addFunnel2);

					// When both appended followers are SpiralStart or PIPoint, the element after
					// them is appended too if it exists.
					if ((addFunnel1.Element == ctElementType.SpiralStart
						|| addFunnel1.Element == ctElementType.PIPoint)
					&& (addFunnel2.Element == ctElementType.SpiralStart
						|| addFunnel2.Element == ctElementType.PIPoint)) {

						if (inTrimmedSectionSortedIndex + 3 < count) {
							var alsoReturnEndOfSpiral = fullCaElementList[inTrimmedSectionSortedIndex + 3];
							returnList.Add(alsoReturnEndOfSpiral);
						}
					}
				}
			}

			return returnList;
		}

	}

}
