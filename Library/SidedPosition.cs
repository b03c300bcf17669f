/*
 * Immutable value that pairs a station distance and a Cartesian position with a from-side and a
 * to-side. Its culture-invariant text form is built from resource templates.
 */
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;

internal struct SidedPosition
{
	public readonly double Distance;

	public readonly Point3D Position;

	public readonly Side FromSide;

	public readonly Side ToSide;

	public SidedPosition(double station, Point3D cartPos, Side sideHead, Side sideBase)
	{
		Distance = station;
		Position = cartPos;
		FromSide = sideHead;
		ToSide = sideBase;
	}

	public override string ToString()
	{
		// Passes the distance, a symbol for the side pair, the first letter of each side's enum
		// name and the position into the resource format string.
		return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(23226), Distance, GetSideSymbol(FromSide, ToSide), FromSide.ToString()[0], ToSide.ToString()[0], Position);
	}

	private static string GetSideSymbol(Side sideHead, Side sideBase)
	{
		// Each of the nine combinations of LEFT, RIGHT and any other side maps to its own resource
		// string.
		switch (sideHead)
		{
		case Side.LEFT:
			switch (sideBase)
			{
			case Side.LEFT:
				return ResourceStrings.GetString(23256);
			case Side.RIGHT:
				return ResourceStrings.GetString(23262);
			default:
				return ResourceStrings.GetString(23268);
			}
		case Side.RIGHT:
			switch (sideBase)
			{
			case Side.LEFT:
				return ResourceStrings.GetString(23274);
			case Side.RIGHT:
				return ResourceStrings.GetString(23280);
			default:
				return ResourceStrings.GetString(23286);
			}
		default:
			switch (sideBase)
			{
			case Side.LEFT:
				return ResourceStrings.GetString(23292);
			case Side.RIGHT:
				return ResourceStrings.GetString(23298);
			default:
				return ResourceStrings.GetString(23304);
			}
		}
	}
}
