namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Common regular expression matches.
    /// </summary>
    public static class CommonRegEx
    {
        /// <summary>
        /// All valid project name characters.
        /// </summary>
        public const string ProjectName = @"[A-Za-z0-9_\.\+\- ]";

        /// <summary>
        /// All valid job name characters.
        /// </summary>
        public const string JobName = @"[A-Za-z0-9_\.\+\- ]";

        /// <summary>
        /// All valid point name characters.
        /// </summary>
        public const string PointName = @"[A-Za-z0-9_\.\+\- ]";

        /// <summary>
        /// Regular expression for valid dotted version string format, e.g. 99.999.9999.9999.
        /// </summary>
        public const string VersionRegex = @"\d{1,5}\.\d{1,5}(?:\.\d{1,5})?(?:\.\d{1,5})?";
    }
}
