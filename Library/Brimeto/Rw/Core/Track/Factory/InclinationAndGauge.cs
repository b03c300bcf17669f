/*
 * Immutable value pairing a parametric location with an inclination and a gauge.
 */
using Brimeto.Language;

namespace Brimeto.Rw.Core.Track.Factory
{
	//	横断勾配と軌間のレコード（not record）。
	//	縦軸上の位置に対応する横断勾配と軌間からなる。
	public readonly struct InclinationAndGauge
	{
		public readonly double	ParametricLocation;
		public readonly double	Inclination;
		public readonly double	Gauge;

		public InclinationAndGauge
		(
			double	parametricLocation,
			double	inclination,
			double	gauge
		)
		{
			ParametricLocation	= parametricLocation;
			Inclination			= inclination;
			Gauge				= gauge;
		}

		public override string ToString()
		{
			// Formats with the current culture. Inclination is converted from radians to degrees,
			// and gauge is multiplied by 1000.
			return string.Format
						(
							Text.InclinationAndGaugeToStringFormat,
							ParametricLocation,
							Inclination*180.0/System.Math.PI,
							Gauge*1000.0
						);
		}
	}
}
