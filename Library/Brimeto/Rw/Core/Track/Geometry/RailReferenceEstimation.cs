/*
 * Estimates where the height and position reference rails change side along a BSplineTrack's local
 * track. Curvature is sampled at stations spaced by the resolution, and an entry is recorded each
 * time the classified side changes. Middle entries are then resolved by the chosen ruleset, and
 * consecutive identical entries are merged. The settings are validated once in the constructor and
 * do not change afterwards.
 */
using System;
using System.Collections.Generic;

using Brimeto.Rw.Core.Utils;

namespace Brimeto.Rw.Core.Track.Geometry
{
	public sealed class RailReferenceEstimation
	{
		public RailReferenceEstimation
		(
			double							resolution,
			double							arcLength,
			double							radiusThreshold,
			RailReferenceEstimationRuleset	ruleset
		)
		{
			// Accepted ranges are 0.001 to 100 for resolution and arc length, and 1000 to 100000
			// for the radius threshold. NaN and undefined ruleset values are rejected.
			if (double.IsNaN(resolution) || resolution < 0.001 || 100.0 < resolution)
				throw new ArgumentOutOfRangeException
						(
							nameof(resolution),
							resolution,
							resolution.ToString(System.Globalization.CultureInfo.InvariantCulture)
						);
			if (double.IsNaN(arcLength) || arcLength < 0.001 || 100.0 < arcLength)
				throw new ArgumentOutOfRangeException
						(
							nameof(arcLength),
							arcLength,
							arcLength.ToString(System.Globalization.CultureInfo.InvariantCulture)
						);
			if (double.IsNaN(radiusThreshold) || radiusThreshold < 1000.0 || 100000.0 < radiusThreshold)
				throw new ArgumentOutOfRangeException
						(
							nameof(radiusThreshold),
							radiusThreshold,
							radiusThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)
						);

			if (!Enum.IsDefined(typeof(RailReferenceEstimationRuleset), ruleset))
				throw new ArgumentOutOfRangeException(nameof(ruleset), ruleset, ruleset.ToString());

			this.resolution			= resolution;
			this.arcLength			= arcLength;
			this.radiusThreshold	= radiusThreshold;
			this.ruleset			= ruleset;
		}

		public double	Resolution		=> resolution;
		public double	ArcLength		=> arcLength;
		public double	RadiusThreshold	=> radiusThreshold;

		/// <summary>
		/// A radius threshold of 4000 gives a curvature threshold of 0.00025.
		/// </summary>
		public double	CurvatureThreshold	=> 1.0 / RadiusThreshold;

		public RailReferenceEstimationRuleset	Ruleset	=> ruleset;

		public List<LocalReferenceRailInfo> EstimateReferenceRailInfos
		(
			BSplineTrack	track
		)
		{
			LocalBSplineTrack	localTrack = track?.LocalTrack ?? throw new ArgumentNullException(nameof(track));

			double	begin = localTrack.LocalBeginStation;
			double	end   = localTrack.LocalEndStation;

			double	threshold = CurvatureThreshold;

			List<LocalReferenceRailInfo>	railInfos = new List<LocalReferenceRailInfo>();

			LocalReferenceRailInfo	prevRailInfo = default;

			// Stations come from DoubleRange.Uniform between the local begin and end, stepped by
			// Resolution. At each station, curvature is estimated over ArcLength.
			foreach (double x in DoubleRange.Uniform(begin, end, Resolution))
			{
				double	curvature	= localTrack.EstimateCurvatureAtLocalChainage(x, ArcLength);

				// Negative curvature beyond the threshold gives Left, positive beyond it gives
				// Right, and anything between gives Middle. With threshold 0.00025, -0.0004 is
				// Left and 0.0001 is Middle.
				Side	side        = curvature < -threshold ? Side.Left
									: curvature >  threshold ? Side.Right
									:						   Side.Middle;

				// The count check records the first sample even when its side equals the side in
				// the default value that prevRailInfo starts with.
				if (prevRailInfo.HeightReferenceRail != side || railInfos.Count == 0)
				{
					double	parametricLocation = localTrack.ChainageToParametric(x);
					Side	sideOfPosition     = side.Opposite();

					var	nextRailInfo = new LocalReferenceRailInfo(parametricLocation, side, sideOfPosition);

					railInfos.Add(nextRailInfo);

					prevRailInfo = nextRailInfo;
				}
			}

			switch (Ruleset)
			{
				case RailReferenceEstimationRuleset.DbStandard:
					return	EstimateOnDbRuleset(railInfos);

				case RailReferenceEstimationRuleset.Db2020Left:
					return	EstimateOnDb2020Ruleset(railInfos, Side.Left);

				case RailReferenceEstimationRuleset.Db2020Right:
					return	EstimateOnDb2020Ruleset(railInfos, Side.Right);

				default:
					throw new ApplicationException(Ruleset.ToString());
			}
		}

		private static List<LocalReferenceRailInfo> EstimateOnDbRuleset
		(
			List<LocalReferenceRailInfo>	refRailInfos
		)
		{
			// The list is replaced in place while the indices are read. The count never changes,
			// so the index walk stays valid.
			foreach (var i in IndicesWithMiddleSide(refRailInfos))
			{
				int	iNearestHeight   = IndexOf(refRailInfos, i, HasSidedHeightReference);
				int	iNearestPosition = IndexOf(refRailInfos, i, HasSidedPositionReference);

				Side	hrr = iNearestHeight >= 0         ? refRailInfos[iNearestHeight].HeightReferenceRail  : Side.Left;
				Side	prr = iNearestPosition < 0 ? Side.Right : refRailInfos[iNearestPosition].PositionReferenceRail;

				double	location = refRailInfos[i].ParametricLocation;

				refRailInfos[i] = new LocalReferenceRailInfo(location, hrr, prr);
			}

			return	RemoveFollowedDuplicates(refRailInfos);
		}

		/// <summary>
		/// Both rails of every entry with a Middle side are set to the given side.
		/// </summary>
		private static List<LocalReferenceRailInfo> EstimateOnDb2020Ruleset
		(
			List<LocalReferenceRailInfo>	refRailInfos,
			Side							side
		)
		{
			foreach (var i in IndicesWithMiddleSide(refRailInfos))
			{
				LocalReferenceRailInfo	rri = refRailInfos[i];

				refRailInfos[i] = new LocalReferenceRailInfo(rri.ParametricLocation, side, side);
			}

			return	RemoveFollowedDuplicates(refRailInfos);
		}

		private static IEnumerable<int> IndicesWithMiddleSide(List<LocalReferenceRailInfo> railInfos)
		{
			for (int i = 0; i < railInfos.Count; ++i)
			{
				bool	containsMiddle =
							railInfos[i].HeightReferenceRail  == Side.Middle
							||
							railInfos[i].PositionReferenceRail == Side.Middle;

				if (containsMiddle)
				{
					yield return i;
				}
			}
		}

		/// <summary>
		/// Removes each entry whose height and position rails both equal those of the entry before
		/// it, keeping the earliest location. After a removal the index steps back so that the new
		/// neighbour is compared too. Mutates and returns the same list.
		/// </summary>
		private static List<LocalReferenceRailInfo> RemoveFollowedDuplicates(List<LocalReferenceRailInfo> railInfos)
		{
			for (int i = 1; i < railInfos.Count; ++i)
			{
				LocalReferenceRailInfo	prevRRInfo = railInfos[i - 1];
				LocalReferenceRailInfo	rriInfo = railInfos[i];

				Side	prev = prevRRInfo.HeightReferenceRail;
				Side	rri  = rriInfo.HeightReferenceRail;

				if (prev == rri)
				{
					if (prevRRInfo.PositionReferenceRail == rriInfo.PositionReferenceRail)
					{
						railInfos.RemoveAt(i);
						--i;
					}
				}
			}

			return	railInfos;
		}

		/// <summary>
		/// Searches forward from startIndex first and only then backward, so any following match
		/// wins over a nearer preceding one. Returns -1 when nothing matches.
		/// </summary>
		private static int IndexOf(List<LocalReferenceRailInfo> railInfos, int startIndex, Predicate<LocalReferenceRailInfo> predicate)
		{
			int	ix;

			for (ix = startIndex + 1; ix < railInfos.Count; ++ix)
			{
				if (predicate(railInfos[ix]))
				{
					return	ix;
				}
			}

			for (ix = startIndex - 1; ix >= 0; --ix)
			{
				if (predicate(railInfos[ix]))
				{
					return	ix;
				}
			}

			return	-1;
		}

		private static bool HasSidedHeightReference(LocalReferenceRailInfo railInfo)
		{
			return	IsLeftOrRight(railInfo.HeightReferenceRail);
		}

		private static bool HasSidedPositionReference(LocalReferenceRailInfo railInfo)
		{
			return	IsLeftOrRight(railInfo.PositionReferenceRail);
		}

		/// <summary>
		/// Middle and any other value count as unsided.
		/// </summary>
		private static bool IsLeftOrRight(Side side)
		{
			switch (side)
			{
				case Side.Left:
				case Side.Right:
					return	true;

				default:
					return	false;
			}
		}

	//	private fields

		private readonly double							resolution;
		private readonly double							arcLength;
		private readonly double							radiusThreshold;
		private readonly RailReferenceEstimationRuleset	ruleset;
	}
}
