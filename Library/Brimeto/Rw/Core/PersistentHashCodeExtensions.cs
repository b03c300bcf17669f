using System;

namespace Brimeto.Rw.Core
{
    /// <summary>
    /// Hash codes that stay the same across processes, runtimes and platforms, unlike
    /// <see cref="string.GetHashCode()"/>.
    /// </summary>
    public static class PersistentHashCodeExtensions
    {
        /// <summary>
        /// FNV-1a over the UTF-16 code units; null gives 0.
        /// </summary>
        public static int GetPersistentHashCode(this string value)
        {
            if (value == null)
            {
                return 0;
            }
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in value)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public static int GetPersistentHashCode(this DateTime value)
        {
            long ticks = value.Ticks;
            return unchecked((int)ticks ^ (int)(ticks >> 32));
        }
    }
}
