/*
 * Compares reference point lists through hash strings produced by Hasher.CalcHash and
 * Hasher.ByteArrayToString. A null list is given the string "" instead of a hash.
 */
using AlneLor.Data.Helper;

namespace AlneLor.Data.Common.Misc
{
	public class RefpointListHash
	{

		#region Helper

		public static string CalcRefpointListHash(RefPointList refPointList)
		{
			string ret = "";

			if (refPointList != null)
			{
				ret = Hasher.ByteArrayToString(Hasher.CalcHash(refPointList));
			}

			return ret;
		}

		/// <summary>
		/// Hashes the second list and passes that string to the overload below, which hashes the
		/// first list and compares.
		/// </summary>
		public static bool RefpointListsMatch(RefPointList refPointList1, RefPointList refPointList2)
		{
			string hashString = "";

			if (refPointList2 != null)
			{
				hashString = Hasher.ByteArrayToString(Hasher.CalcHash(refPointList2));
			}

			return RefpointListsMatch(refPointList1, hashString);
		}

		public static bool RefpointListsMatch(RefPointList refPointList, string hash)
		{
			string curHash = "";

			if (refPointList != null)
			{
				curHash = Hasher.ByteArrayToString(Hasher.CalcHash(refPointList));
			}

			// Plain string equality, so two null lists match because both give "".
			return curHash == hash;
		}
		#endregion
	}
}
