namespace AlneLor.Data.Common.ProjectSettings
{
    /// <summary>
    /// Veldemex general system settings keys
    /// </summary>
    public class Keys
    {
        /// <summary>
        /// Key for defining track type of Via project. It is set automatically depending on the main project settings.
        /// </summary>
        public const string TrackType = "tracktype";
        /// <summary>
        /// System of measure key
        /// </summary>
        public const string Distance = "dist";
        /// <summary>
        /// System of angle key
        /// </summary>
        public const string Angle = "angle";
        /// <summary>
        /// For future use
        /// </summary>
        public const string CantBase = "cant";
        /// <summary>
        /// For future use
        /// </summary>
        public const string Gauge = "gauge";
        /// <summary>
        /// For future use
        /// </summary>
        public const string MaxSlope = "mslope";
        /// <summary>
        /// For future use
        /// </summary>
        public const string VerticalCurveMethode = "vcurve";
        /// <summary>
        /// Coordinate system (future use)
        /// </summary>
        public const string CoordinateSystem = "coordinatesystem";
        /// <summary>
        /// Third rail rail head
        /// </summary>
        public const string ThirdRailRailHead = "tr_railhead";

        /// <summary>
        /// Third rail lateral default
        /// </summary>
        public const string ThirdRailLateralDefault = "tr_lateraldefault";
        /// <summary>
        /// Third rail lateral plus
        /// </summary>
        public const string ThirdRailLateralPlus = "tr_lateralplus";
        /// <summary>
        /// Third rail lateral minus
        /// </summary>
        public const string ThirdRailLateralMinus = "tr_lateralminus";

        /// <summary>
        /// Third rail height default
        /// </summary>
        public const string ThirdRailHeightDefault = "tr_heightdefault";
        /// <summary>
        /// Third rail height plus
        /// </summary>
        public const string ThirdRailHeightPlus = "tr_heightplus";
        /// <summary>
        /// Third rail height minus
        /// </summary>
        public const string ThirdRailHeightMinus = "tr_heightminus";
    }
}
