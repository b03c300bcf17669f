/*
 * Exposes a local station with its height and position reference rail sides.
 */
using Brimeto.Rw.Core;

namespace JalneLin.Interfaces;

public interface IAlignmentReferenceRailData
{
	double LocalStation { get; }

	Side HeightReferenceRail { get; }

	Side PositionReferenceRail { get; }
}
