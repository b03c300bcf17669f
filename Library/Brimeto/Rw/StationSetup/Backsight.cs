/*
 * Holds one backsight target of a station setup (its reference point, prism and repeated
 * observations) and reduces those observations to an averaged observation, a measured point and a
 * vertical index error. Each property setter raises PropertyChanged only when the value differs,
 * and each change to the observation list raises it too, so bound views refresh. MeasuredPoint
 * reads the owning station's total station, so Station must be assigned first.
 */
using System.ComponentModel;
using System.Linq;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Totalstations;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup
{
	public class Backsight : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private readonly string _name;
		private string _code;
		private Point3D _referencePoint;
		private bool _enabled = true;
		private Prism _target;
		private DimensionsForPoint _dimensions;
		private StationSetup _stationsetup;

		internal StationSetup Station
		{
			get { return _stationsetup; }
			set { _stationsetup = value; }
		}

		/// <summary>
		/// Exposed only as ICollection, so every add or remove passes through the change event
		/// wired in the constructor.
		/// </summary>
		private readonly ObservableCollection<Observation> _observations = new ObservableCollection<Observation>();

		public Backsight(string Name)
		{
			_name = Name;

			_observations.CollectionChanged += (object sender, CustomNotifyCollectionChangedArgs e) => // if an item is added or removed from the collection, we need to fire an event that the AverageObservation-Property has changed
			{
				// An empty property name tells listeners that all properties may have changed,
				// which covers every value derived from Observations.
				OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));
			};
		}

		public string Name => _name;

		public string Code
		{
			get => _code;
			set
			{
				if (_code != value)
				{
					_code = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Code)));
				}
			}
		}

		public Point3D ReferencePoint
		{
			get => _referencePoint;
			set
			{
				if (_referencePoint != value)
				{
					_referencePoint = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(ReferencePoint)));
				}
			}
		}

		public bool Enabled
		{
			get => _enabled;
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Enabled)));
				}
			}
		}

		public Prism Target
		{
			get => _target;
			set
			{
				if (_target != value)
				{
					_target = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Target)));
				}
			}
		}

		public DimensionsForPoint Dimensions
		{
			get => _dimensions;
			set
			{
				if (_dimensions != value)
				{
					_dimensions = value;
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(Dimensions)));
				}
			}
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}

		public System.Collections.Generic.ICollection<Observation> Observations
		{
			get { return _observations; }
		}

		public Observation AverageObservation
		{
			get
			{
				var averagedpoints = Observations.Select(obs => (SphericalPoint)(Point3D)obs);

				// Timestamp is the mean tick count rounded to a whole tick, and the average is
				// given round 0 and face Unknown. Azimuth is a circular mean built from summed
				// sines and cosines, so 359° and 1° give 0° rather than 180°. Distance and zenith
				// are plain means. With no observations, Average throws.
				return new Observation(
											new System.DateTime((long)System.Math.Round(Observations.Average(obs => (double)obs.Timestamp.Ticks))),
											0,
											Face.Unknown,
											averagedpoints.Average(p => (double)p.Distance),
											Angle.FromRad(System.Math.Atan2(averagedpoints.Sum(p => System.Math.Sin(p.Azimuth.Rad)), averagedpoints.Sum(p => System.Math.Cos(p.Azimuth.Rad)))).Normalize(),
											Angle.FromRad(averagedpoints.Average(p => p.Zenith.Rad))
										);
			}
		}

		public Point3D MeasuredPoint
		{
			get
			{
				Observation obs = AverageObservation;
				// The averaged values and the target prism pass through CalculateToOrigin and then
				// CalculateFromOrigin of the station's total station.
				Point3D rawMessurement = Station.Totalstation.CalculateToOrigin(new Measurement(obs.Distance, obs.Hz, obs.V), Target);
				return Station.Totalstation.CalculateFromOrigin(rawMessurement);
			}
		}
		/// <summary>
		/// Calculates the index error for the observations of this backsight-object.
		/// </summary>
		/// <returns>The index error of the observations. If there are not observations for both faces, Angle.Undefined is returned.</returns>
		public Angle IndexError
		{
			get
			{
				// Observations with any other face value are ignored.
				var anglesFace1 = Observations.Where(obs => obs.Face == Face.Face_1).Select(obs => ((SphericalPoint)(Point3D)obs).Zenith);
				var anglesFace2 = Observations.Where(obs => obs.Face == Face.Face_2).Select(obs => ((SphericalPoint)(Point3D)obs).Zenith);

				if (anglesFace1.Any() && anglesFace2.Any())
				{
					var vaf1 = (anglesFace1.Any()) ? Angle.FromRad(anglesFace1.Average(ang => ang.Rad)) : Angle.Zero;
					var vaf2 = (anglesFace2.Any()) ? Angle.FromRad(anglesFace2.Average(ang => ang.Rad)) : Angle.Zero;
					// The result is half the absolute difference of the two face means: means of
					// 1.5000 and 1.4990 rad give 0.0005 rad, and the sign is dropped.
					return Angle.FromRad(System.Math.Abs(vaf1.Rad - vaf2.Rad) / 2);
				}
				return Angle.Undefined;
			}
		}
	}
}
