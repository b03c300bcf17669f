/*
 * Immutable value that gives, for a parametric location, the rail side used as height reference
 * and the side used as position reference.
 */
using System.Globalization;

using Brimeto.Language;

namespace Brimeto.Rw.Core.Track.Geometry
{
	public readonly struct LocalReferenceRailInfo
	{
		public readonly	double	ParametricLocation;
		public readonly Side	HeightReferenceRail;
		public readonly	Side	PositionReferenceRail;

		public LocalReferenceRailInfo
		(
			double	parametricLocation,
			Side	heightReferenceRail,
			Side	positionReferenceRail
		)
		{
			ParametricLocation	= parametricLocation;
			HeightReferenceRail	= heightReferenceRail;
			PositionReferenceRail = positionReferenceRail;
		}

		public override string ToString()
		{
			// Formats with the invariant culture through a text resource.
			return string.Format
				(
					CultureInfo.InvariantCulture,
					Text.LocalReferenceRailInfoToStringFormat,
					ParametricLocation,
					HeightReferenceRail,
					PositionReferenceRail
				);
		}
	}
}
