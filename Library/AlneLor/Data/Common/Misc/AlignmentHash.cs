using AlneLor.Data.Helper;
using System.Security.Cryptography;

namespace AlneLor.Data.Common.Misc
{
    /// <summary>
    /// Calculates a hash value of an alignment or reference track
    /// </summary>
    public class AlignmentHash
    {
        /// <summary>
        /// Calculate a new hash value for an alignment
        /// </summary>
        public static string CalcAlignmentHash(Alignment alignment)
        {
            // Includes the reference data in the hash; the hash is empty when the alignment is
            // null.
            return calcAlignmentHash(alignment, true);
        }

        /// <summary>
        /// Calculate a new hash value for an alignment
        /// </summary>
        public static string CalcAlignmentHashNoRef(Alignment alignment)
        {
            return calcAlignmentHash(alignment, false);
        }

        /// <summary>
        /// A null alignment returns "".
        /// </summary>
        private static string calcAlignmentHash(Alignment alignment, bool withRef)
        {
            string hash = "";

            if (alignment != null)
            {
                hash = Hasher.ByteArrayToString(Hasher.CalcHash(alignment, withRef));
            }

            return hash;
        }

        /// <summary>
        /// Check if two tags match
        /// </summary>
        /// <returns>true if similar</returns>
        public static bool AlignmentsMatch(Alignment alignment1, Alignment alignment2)
        {
            string hash2 = "";

            if (alignment2 != null)
            {
                // Both sides are hashed with withRef true, so a hash made by
                // CalcAlignmentHashNoRef generally won't match here.
                hash2 = Hasher.ByteArrayToString(Hasher.CalcHash(alignment2, true));
            }

            return AlignmentsMatch(alignment1, hash2);
        }

        /// <summary>
        /// Check if two tags match
        /// </summary>
        /// <returns>true if similar</returns>
        public static bool AlignmentsMatch(Alignment alignment, string hash)
        {
            string hash1 = "";

            if (alignment != null)
            {
                hash1 = Hasher.ByteArrayToString(Hasher.CalcHash(alignment, true));
            }

            // Two null alignments compare equal because both hashes are "".
            return hash1 == hash;
        }
    }
}
