/*
 * A single timed polar measurement to a target: distance, horizontal angle and vertical angle,
 * plus face and round. Values are set only in the constructor, so an instance does not change
 * after creation.
 */
using System;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup
{
	/// <summary>
	/// A single observation of a target consisting of time-based quality attributes and polar coordinates.
	/// </summary>
	public class Observation
	{
		private DateTime _timestamp;
		private Face _face;
		private int _round;
		private double _distance;
		private Angle _hz;
		private Angle _v;

		public DateTime Timestamp
		{
			get => _timestamp;
			private set => _timestamp = value;
		}

		public Face Face
		{
			get => _face;
			private set => _face = value;
		}

		public int Round
		{
			get => _round;
			private set => _round = value;
		}

		public double Distance
		{
			get => _distance;
			private set => _distance = value;
		}

		public Angle Hz
		{
			get => _hz;
			private set => _hz = value;
		}

		public Angle V
		{
			get => _v;
			private set => _v = value;
		}

		public Observation(DateTime Timestamp, int Round, Face Face, double Distance, Angle Hz, Angle V)
		{
			this.Timestamp = Timestamp;
			this.Round = Round;
			this.Face = Face;
			this.Distance = Distance;
			this.Hz = Hz;
			this.V = V;
		}

		/// <summary>
		/// Both explicit conversions build the same SphericalPoint from Distance, Hz and V; the
		/// Point3D one returns it typed as a Point3D.
		/// </summary>
		public static explicit operator SphericalPoint(Observation obs) => new SphericalPoint(obs.Distance, obs.Hz, obs.V);

		public static explicit operator Point3D(Observation obs) => new SphericalPoint(obs.Distance, obs.Hz, obs.V);
	}
}
