namespace AlneLor.Data
{
    /// <summary>
    /// Defaults for new records; chainages start at 0.
    /// </summary>
    public static class Defaults
    {
        public const double CHAINAGE = 0d;

        public const double GLOBALCHAINAGE = 0d;

        public const string CODE = "";

        /// <summary>
        /// Grid width used for the spline track.
        /// </summary>
        public const double RASTERWIDTH_SPLINE_TRACK = 2d;
    }

    /// <summary>
    /// Bit flags, one bit each, so modes can be combined with OR, e.g. NORMAL | FORCE = 0x05.
    /// </summary>
    public struct OpenModes
    {
        /// <summary>
        /// the file gets opened in normal mode
        /// </summary>
        public const byte NORMAL = 0x01;

        /// <summary>
        /// the database file gets opened in an own working copy, saving the work independent from the original file
        /// until the original file will be overwritten with the working copy by explicit save command
        /// </summary>
        public const byte WORKINGCOPY = 0x02;

        /// <summary>
        /// the file gets opened if there is a problem when upgrading the FileVersion in Development
        /// </summary>
        public const byte FORCE = 0x04;

        /// <summary>
        /// the file gets created new, overwriting a possible already existing
        /// </summary>
        public const byte FORCENEW = 0x08;

        /// <summary>
        /// Bit 0x10.
        /// </summary>
        public const byte DELETEDATA = 0x10;

        /// <summary>
        /// the file gets upgraded with newer version information without changing content
        /// </summary>
        public const byte UPGRADEDATA = 0x20;
    }
}
