using System;
using System.Text;

namespace Brimeto.Rw.Core.IMU.Models.Config
{
	/// <summary>
	/// represents IMU wlan network settings (ssid & passwd)
	/// </summary>
	public class WlanConfiguration
	{
		/// <summary>
		/// CTOR that should only be used on object deserialization
		/// </summary>
		[Obsolete("CTOR for deserialization only")]
		public WlanConfiguration()
		{
		}

		/// <summary>
		/// CTOR
		/// Throws <exception cref="ArgumentException">if SSID is invalid (<see cref="IsValid"/>)</exception>
		/// </summary>
		/// <param name="ssid">ssid to be used (should be non empty ASCII<=32 chars)</param>
		/// <param name="password">either null or below 64 chars</param>
		public WlanConfiguration(string ssid, string password = null)
		{
			if (!IsValid(ssid))
			{
				throw new ArgumentException("SSID must be between 1 and 32 ASCII chars (not unicode or UTF8)");
			}
			Ssid = ssid;
			// The password is stored unchecked; null is allowed.
			Password = password;
		}

		/// <summary>
		/// the ssid
		/// </summary>
		public string Ssid { get; set; }

		/// <summary>
		/// passwort (maybe null)
		/// </summary>
		public string Password { get; set; }


		/// <summary>
		/// checks if given ssid is valid (not null, empty, and 32 bytes max when UTF8 encoded)
		/// </summary>
		public static bool IsValid(string ssid)
		{
			// Null, empty and whitespace-only SSIDs are rejected before encoding.
			if (string.IsNullOrWhiteSpace(ssid))
			{
				return false;
			}
			var bytes = Encoding.UTF8.GetBytes(ssid);
			if (bytes.Length == 0)
			{
				return false;
			}
			// The limit counts UTF-8 bytes, not characters: 32 ASCII chars pass, while 11
			// three-byte characters (33 bytes) fail.
			return bytes.Length <= 32;
		}
	}
}
