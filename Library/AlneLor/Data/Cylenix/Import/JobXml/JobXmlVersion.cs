namespace AlneLor.Data.Cylenix.Import.JobXml
{
	/// <summary>
	/// A version read from a packed string where the last two digits are patch, the two before are
	/// minor and the rest is major.
	/// </summary>
	public class JobXmlVersion
	{
		#region Private variables
		private int _major;
		private int _minor;
		private int _patch;
		#endregion

		#region Properties

		public int Major
		{
			get { return _major; }
			private set { _major = value; }
		}

		public int Minor
		{
			get { return _minor; }
			private set { _minor = value; }
		}

		public int Patch
		{
			get { return _patch; }
			private set { _patch = value; }
		}
		#endregion

		#region Public: Version init methods

		public JobXmlVersion(string version)
		{
			Init(version);
		}

		public JobXmlVersion(int major, int minor, int patch)
		{
			Major = major;
			Minor = minor;
			Patch = patch;
		}

		/// <summary>
		/// Checks if parsed version is valid
		/// </summary>
		public bool IsValid
		{
			// int.MinValue marks a part that failed to parse.
			get
			{
				if (Major != int.MinValue &&
					Minor != int.MinValue &&
					Patch != int.MinValue)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks if the parsed version is not higher than the supported version
		/// </summary>
		public bool IsVersionAllowed(int supportedMajorVersion)
		{
			// Only the major part is compared; any lower or equal major is allowed.
			return IsValid && supportedMajorVersion >= Major;
		}

		/// <summary>
		/// Checks if warning is needed. E.g. the major version is supported but there is a change in minor version
		/// </summary>
		public bool IsWarningNeeded(int supportedMinorVersion)
		{
			return IsValid && supportedMinorVersion < Minor;
		}

		/// <summary>
		/// Example: "10203" gives major 1, minor 2, patch 3; "120304" gives 12, 3, 4. Strings
		/// shorter than five characters stay invalid.
		/// </summary>
		public bool Init(string version)
		{
			// Resets first so a failed parse never keeps values from an earlier call.
			InitInvalid();

			if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(version.Trim()))
			{
				return false;
			}


			var temp = version.Trim();

			if (temp.Length >= 5)
			{
				var patchStr = temp.Substring(temp.Length - 2, 2);
				var minorStr = temp.Substring(temp.Length - 4, 2);
				var majorStr = temp.Substring(0, temp.Length - 4);

				var patch = 0;
				if (int.TryParse(patchStr, out patch))
				{
					Patch = patch;
				}

				var minor = 0;
				if (int.TryParse(minorStr, out minor))
				{
					Minor = minor;
				}

				var major = 0;
				if (int.TryParse(majorStr, out major))
				{
					Major = major;
					// True depends only on the major part; a bad minor or patch still leaves the
					// version invalid.
					return true;
				}
			}
			return false;
		}

		private void InitInvalid()
		{
			Major = int.MinValue;
			Minor = int.MinValue;
			Patch = int.MinValue;
		}
		#endregion
	}
}
