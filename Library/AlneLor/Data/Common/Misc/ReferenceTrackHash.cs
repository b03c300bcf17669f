using AlneLor.Data.Helper;
using System.Security.Cryptography;

namespace AlneLor.Data.Common.Misc
{
    /// <summary>
    /// Calculates a hash of a ref track
    /// </summary>
    public class ReferenceTrackHash
    {
        /// <summary>
        /// Calculate a new hash value for a reference track
        /// </summary>
        public static string CalcReferenceTrackHash(ReferenceTrack alignment)
        {
            string hash = "";

            if (alignment != null)
            {
                // A null track yields "", and two null tracks therefore compare equal in
                // ReferenceTracksMatch.
                hash = Hasher.ByteArrayToString(Hasher.CalcHash(alignment));
            }

            return hash;
        }

        /// <summary>
        /// Check if two tags match
        /// </summary>
        /// <returns>true if similar</returns>
        public static bool ReferenceTracksMatch(ReferenceTrack refTrack1, ReferenceTrack refTrack2)
        {
            string hash2 = "";

            if (refTrack2 != null)
            {
                hash2 = Hasher.ByteArrayToString(Hasher.CalcHash(refTrack2));
            }

            return ReferenceTracksMatch(refTrack1, hash2);
        }

        /// <summary>
        /// Check if two tags match
        /// </summary>
        /// <returns>true if similar</returns>
        public static bool ReferenceTracksMatch(ReferenceTrack refTrack, string hash)
        {
            string hash1 = "";

            if (refTrack != null)
            {
                hash1 = Hasher.ByteArrayToString(Hasher.CalcHash(refTrack));
            }

            // Ordinal string comparison, so the stored hash must use exactly the casing and format
            // that ByteArrayToString produces.
            return hash1 == hash;
        }
    }
}
