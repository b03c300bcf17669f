using System;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
	/// <summary>
	/// Represents IMU binary part containing changed init params, e.g. approximate coordinates of set up
	/// </summary>
	public class ImuBinaryConfigMsgHeader : ImuBinaryHeaderBase
	{
		#region constants

		///<summary>Global const to indicate header size</summary>
		public const int Size = sizeof (long) + // Latitude
										 sizeof (long) + // Longitude
										 sizeof (int); // Altitude
		#endregion

		#region data

		private readonly GeoLocation _location;
		private readonly double _height;

		#endregion

		#region Constructors

		/// <summary>
		/// constructor for received dataset
		/// </summary>
		public ImuBinaryConfigMsgHeader(byte[] buf) : base(Size, ImuBinaryHeaderPartId.ConfigMsg, buf, false)
		{
			if (buf == null)
			{
				throw new ArgumentNullException();
			}
			if (buf.Length != Size)
			{
				// Size is 8 + 8 + 4 = 20 bytes, hence the message text.
				throw new ArgumentException("Expecting 20 size, got "+buf.Length);
			}

			// The base constructor already copied buf; this repeats the same copy.
			Array.Copy(buf, Buffer, Size);
			var latitude = BigEndian.Int64(buf, 0);
			var longitude = BigEndian.Int64(buf, 8);
			var altitude = BigEndian.Int32(buf, 16);

			// Raw values are converted into radians and then into degrees, matching
			// the units stored by the sending constructor.
			_location = new GeoLocation(Lci100N.FromRaw.Wgs84AngleRad(latitude) * 180.0 / Math.PI, Lci100N.FromRaw.Wgs84AngleRad(longitude) * 180.0 / Math.PI);
			_height = Lci100N.FromRaw.HeightMeter(altitude);
		}

		/// <summary>
		/// Constructor for data to be sent
		/// </summary>
		/// <param name="latitude">degree</param>
		/// <param name="longitude">degree</param>
		/// <param name="height">meter</param>
		public ImuBinaryConfigMsgHeader(double latitude, double longitude, double height)
			: base(Size, ImuBinaryHeaderPartId.ConfigMsg, new byte[Size], false)
		{
			// Layout: latitude at 0, longitude at 8, height as int32 at 16.
			BigEndian.WriteInt64(Buffer, 0, Lci100N.ToRaw.AlignmentWgs84(latitude));
			BigEndian.WriteInt64(Buffer, 8, Lci100N.ToRaw.AlignmentWgs84(longitude));
			BigEndian.WriteInt32(Buffer, 16, Lci100N.ToRaw.AlignmentHeight(height));
			_location = new GeoLocation(latitude, longitude);
			_height = height;
		}

		#endregion

		#region properties

		/// <summary>Location in decimal degrees.</summary>
		public GeoLocation Location => _location;
		/// <summary>Height in meters.</summary>
		public double Height => _height;

		#endregion

	}
}
