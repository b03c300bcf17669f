/*
 * Represents a three-part file version (major, middle, minor) that round-trips through a six-digit
 * string with two digits per part, and classifies how far another version is from this one. Every
 * part starts at -1, so a default-constructed or unparseable instance reports IsValid false and
 * renders as null. The four nested exceptions all derive from ImportVersionException, so one catch
 * of that type covers each of them. GetDifferenceToCurrentVersion compares against Current.
 */
using System;

namespace AlneLor.Data.TrackSurvey
{
	public class FileVersion
	{
		public enum EDelta
		{
			Unknown = 0,

			Major,      // Inkompatibler major diff
			Middle,     // Inkompatibler middle diff
			Minor,      // Compatible
			Same,
		}//enum

		public enum EExceptions
		{
			/// <summary>Don't open file if versions does not match.</summary>
			NoVersionData,

			/// <summary>Inconsistency read version data from file(s)</summary>
			InconsistentVersionData,

			/// <summary>Versions does not match.</summary>
			IncompatibleVersion,

			/// <summary>Abort operation and don't open file if versions does not match.</summary>
			AbortByUser,
		}//enum

		public class ImportVersionException : Exception
		{

		}//class

		public class NoVersionDataException : ImportVersionException
		{

		}//class

		public class InconsistentVersionDataException : ImportVersionException
		{

		}//class

		public class IncompatibleVersionException : ImportVersionException
		{

		}//class

		public class AbortByUserAfterWarningException : ImportVersionException
		{

		}//class

		/// <summary>
		/// Builds a new 3.0.0 instance on each access, whose string form is "030000".
		/// </summary>
		public static FileVersion Current => new FileVersion(3, 0, 0);

		public int VersionMajor { get; private set; } = -1;

		public int VersionMiddle { get; private set; } = -1;

		public int VersionMinor { get; private set; } = -1;

		public bool IsValid => VersionMajor >= 0 && VersionMiddle >= 0 && VersionMinor >= 0;

		public FileVersion() { }

		public FileVersion(int nVersionMajor, int nVersionMiddle, int nVersionMinor)
		{
			this.VersionMajor = nVersionMajor;
			this.VersionMiddle = nVersionMiddle;
			this.VersionMinor = nVersionMinor;
		}

		public FileVersion(string strVersion)
		{
			if (strVersion == null)
			{
				return;
			}

			if (strVersion == "")
			{
				// An empty string is read as "010101", i.e. version 1.1.1, while null (above)
				// leaves the instance invalid.
				strVersion = "010101";
			}

			try
			{
				// Left-pads short input, so "30000" becomes "030000" and parses to 3.0.0;
				// characters past the sixth are ignored.
				while (strVersion.Length < 6)
				{
					strVersion = "0" + strVersion;
				}

				string strMajor = strVersion.Substring(0, 2);
				string strMiddle = strVersion.Substring(2, 2);
				string strMinor = strVersion.Substring(4, 2);

				int nMajor = int.Parse(strMajor);
				int nMiddle = int.Parse(strMiddle);
				int nMinor = int.Parse(strMinor);

				// Parts are assigned only after all three parse, so a non-numeric input leaves
				// every part at -1 rather than half-set.
				this.VersionMajor = nMajor;
				this.VersionMiddle = nMiddle;
				this.VersionMinor = nMinor;
			}
			catch { }
		}

		public string ToVersionString()
		{
			if (!this.IsValid)
			{
				return null;
			}

			string vj = this.VersionMajor.ToString("00");
			string vm = this.VersionMiddle.ToString("00");
			string vn = this.VersionMinor.ToString("00");
			return vj + vm + vn;
		}

		public override string ToString() { return this.ToVersionString(); }

		protected bool Equals(FileVersion other) { return this.VersionMajor == other.VersionMajor && this.VersionMiddle == other.VersionMiddle && this.VersionMinor == other.VersionMinor; }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != this.GetType()) return false;
			return this.Equals((FileVersion)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = this.VersionMajor;
				hashCode = (hashCode * 397) ^ this.VersionMiddle;
				hashCode = (hashCode * 397) ^ this.VersionMinor;
				return hashCode;
			}
		}

		public EDelta GetDifference(FileVersion other)
		{
			// Checks run in order and the first hit wins: a lower major than other gives Major,
			// otherwise any middle or minor mismatch gives Middle or Minor. Example: 3.0.0 against
			// 3.1.0 gives Middle.
			if (this.VersionMajor < other.VersionMajor)
			{
				return EDelta.Major;
			}

			if (this.VersionMiddle != other.VersionMiddle)
			{
				return EDelta.Middle;
			}

			if (this.VersionMinor != other.VersionMinor)
			{
				return EDelta.Minor;
			}

			return EDelta.Same;
		}

		public static EDelta GetDifferenceToCurrentVersion(FileVersion other) => FileVersion.Current.GetDifference(other);
	}//class
}//namespace
