/*
 * Cuts a LocalBSplineTrack down to a sub-range, given either as local stations or as parametric
 * positions in 0..1. GetSection evaluates the track at both ends and cuts the reference spline. It
 * then filters the inclination-and-gauge and reference-rail lists through GetRangeBetween, which
 * adds boundary entries built from the evaluated end info. Each kept entry is rescaled so that the
 * section has its own 0..1 parametric space.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Track.Factory;

namespace Brimeto.Rw.Core.Track.Geometry
{
	public static class LocalBSplineTrackSplitting
	{
		/// <summary>
		/// Length along the spline within which an existing entry counts as lying on a section
		/// boundary.
		/// </summary>
		private const double	TOLERANCE = 0.001;

		/// <summary>
		/// The section of the track between two local stations (clamped to the track).
		/// </summary>
		public static LocalBSplineTrack CutLocalBSplineTrack(this LocalBSplineTrack track, double localBeginStation, double localEndStation)
		{
			if (track == null)
				throw new ArgumentNullException(nameof(track));
			// Stations outside the track are clamped to its ends before conversion. If the
			// converted begin is not below the converted end, GetSection throws.
			return track.GetSection(track.ChainageToParametric(Math.Max(localBeginStation, track.LocalBeginStation)),
			                        track.ChainageToParametric(Math.Min(localEndStation, track.LocalEndStation)));
		}

		public static LocalBSplineTrack GetSection
		(
			this	LocalBSplineTrack	track,
			double						parametricFrom,
			double						parametricTo
		)
		{
			if (track == null)
				throw new ArgumentNullException(nameof(track));
			if (parametricFrom < 0.0)
				throw new ArgumentOutOfRangeException(nameof(parametricFrom) + " (0..1)");
			if (parametricTo <= parametricFrom || parametricTo > 1.0)
				throw new ArgumentOutOfRangeException(nameof(parametricTo) + " (parametricFrom..1)");

			ILocalTrackInfo	trackInfoBegin = track.EvaluateAtParametric(parametricFrom);
			ILocalTrackInfo	trackInfoEnd   = track.EvaluateAtParametric(parametricTo);

			// Length of the whole spline, used to turn parametric gaps into lengths for the
			// boundary tolerance.
			double	splineLength = track.ReferenceSpline.Length();

			BSpline	spline = track.ReferenceSpline.GetSection(parametricFrom, parametricTo);

			List<InclinationAndGauge>	inclinationAndGauges
				=
					track.EnumerateInclinationAndGaugeValues()
								.GetRangeBetween
								(
									IAGToParamPos,
									TrackInfoToIAG,
									splineLength,
									trackInfoBegin,   trackInfoEnd
								)
								.Select(iag => InclinationAndGaugeToSectionLocal(iag, parametricFrom, parametricTo))
								.ToList();

			List<LocalReferenceRailInfo> rrData
				=
					track.EnumerateReferenceRailData()
							.GetRangeBetween
							(
								RailInfoToParamPos,
								TrackInfoToRRD,
								splineLength,
								trackInfoBegin,   trackInfoEnd
							)
							.Select(rrd => LocalReferenceRailInfoToSectionLocal(rrd, parametricFrom, parametricTo))
							.ToList();

			// The new track keeps the original's source, reference gauge and base cant, and takes
			// its station range from the evaluated end points.
			return new LocalBSplineTrack
						(spline,
							inclinationAndGauges,
							rrData,
							track.Source,
							track.ReferenceGauge,
							track.BaseCant,
							trackInfoBegin.LocalStation,
							trackInfoEnd.LocalStation
						);
		}

		/// <summary>
		/// Walks source in ascending parametric order. Entries before the begin are skipped. At the
		/// first entry at or after the begin, the begin boundary entry is yielded, and that entry
		/// is dropped if it lies within TOLERANCE of it. The first entry within TOLERANCE of the
		/// end, or past it, yields the end boundary entry and stops the walk. If no entry reaches
		/// the begin, nothing is yielded; if entries run out before the end, no end entry is added.
		/// </summary>
		private static IEnumerable<T> GetRangeBetween<T>
		(
			this	IEnumerable<T>				source,
					Func<T, double>				parametricSelector,
					Func<ILocalTrackInfo, T>	infoMapper,
					double						splineLength,
					ILocalTrackInfo				beginInfo,
					ILocalTrackInfo				endInfo
		)
		{
			double	beginLocation = beginInfo.ParametricSplineLocation;
			double	endLocation   = endInfo.ParametricSplineLocation;

			var	inRange = false;

			foreach (var x in source)
			{
				var	positionF1	= parametricSelector(x);

				if (positionF1 < beginLocation)
				{
					continue;
				}

				if (!inRange)
				{
					inRange = true;

					yield return infoMapper(beginInfo);

					// Example: with a spline 500 long and begin 0.2, an entry at 0.200001 is
					// 0.0005 away, within 0.001, so only the boundary entry stays.
					if ((positionF1 - beginLocation)*splineLength <= TOLERANCE)
					{
						continue;
					}
				}

				if ((endLocation - positionF1)*splineLength < TOLERANCE)
				{
					yield return infoMapper(endInfo);

					yield break;
				}

				yield return x;
			}
		}

		private static double IAGToParamPos(InclinationAndGauge inclinationAndGauge)
		{
			return inclinationAndGauge.ParametricLocation;
		}

		private static double RailInfoToParamPos(LocalReferenceRailInfo railInfo)
		{
			return railInfo.ParametricLocation;
		}

		private static InclinationAndGauge TrackInfoToIAG(ILocalTrackInfo trackInfo)
		{
			return new InclinationAndGauge(trackInfo.ParametricSplineLocation, trackInfo.Inclination, trackInfo.Gauge);
		}

		private static LocalReferenceRailInfo TrackInfoToRRD(ILocalTrackInfo trackInfo)
		{
			return new LocalReferenceRailInfo(trackInfo.ParametricSplineLocation, trackInfo.HeightReferenceRail, trackInfo.PositionReferenceRail);
		}

		private static InclinationAndGauge InclinationAndGaugeToSectionLocal
		(
			InclinationAndGauge	inclinationAndGauge,
			double				parametricFrom,
			double				parametricTo
		)
		{
			// With from 0.2 and to 0.6, an entry at 0.4 becomes (0.4 - 0.2) / 0.4 = 0.5.
			return new InclinationAndGauge
						((inclinationAndGauge.ParametricLocation - parametricFrom) / (parametricTo - parametricFrom),
							inclinationAndGauge.Inclination,
							inclinationAndGauge.Gauge
						);
		}

		private static LocalReferenceRailInfo LocalReferenceRailInfoToSectionLocal
		(
			LocalReferenceRailInfo	railInfo,
			double					parametricFrom,
			double					parametricTo
		)
		{
			return new LocalReferenceRailInfo
						((railInfo.ParametricLocation - parametricFrom) / (parametricTo - parametricFrom),
							railInfo.HeightReferenceRail,
							railInfo.PositionReferenceRail
						);
		}
	}
}
