using Veldemex.Units;

namespace AlneLor.Data.Common.ProjectSettings
{
    /// <summary>
    /// Veldemex general system settings values
    /// </summary>
    public class Values
    {
        /// <summary>
        /// meter value
        /// </summary>
        public const string Meter = "meter";

        /// <summary>
        /// feet value
        /// </summary>
        public const string Feet = "feet";

        /// <summary>
        /// US Survey feet
        /// </summary>
        public const string SurveyFeet = "usf";

        /// <summary>
        /// gon value
        /// </summary>
        public const string Gon = "gon";

        /// <summary>
        /// dms (degree minute second) value
        /// </summary>
        public const string DMS = "dms";

        /// <summary>
        /// degree / eulergrad value
        /// </summary>
        public const string Degree = "degree";

        /// <summary>
        /// Calculates an alignment by using circular bends (curved_circle)
        /// </summary>
        public const string Circle = "circle";

        /// <summary>
        /// Calculates an alignment by using parabolic bends (curved_parabola)
        /// </summary>
        public const string Parabola = "parabola";

        #region static helper methods

        /// <summary>
        /// Converts constant string to AngleEnum
        /// </summary>
        /// <param name="angleUnit"></param>
        public static AngleEnum ToAngleUnit(string angleUnit)
        {
            AngleEnum angleEnum = AngleEnum.Degree;

            // An unknown or null string falls through to Degree, so this never fails; for example
            // "rad" gives AngleEnum.Degree.
            switch (angleUnit)
            {
                case Degree:
                    angleEnum = AngleEnum.Degree;
                    break;
                case Gon:
                    angleEnum = AngleEnum.Gon;
                    break;
                case DMS:
                    angleEnum = AngleEnum.DMS;
                    break;
            }

            return angleEnum;
        }

        /// <summary>
        /// Converts AngleEnum to constant string
        /// </summary>
        /// <param name="angleUnit"></param>
        public static string ToAngleUnit(AngleEnum angleUnit)
        {
            string angleEnum = Degree;

            // Enum values other than the three listed map to the Degree string.
            switch (angleUnit)
            {
                case AngleEnum.Degree:
                    angleEnum = Degree;
                    break;
                case AngleEnum.Gon:
                    angleEnum = Gon;
                    break;
                case AngleEnum.DMS:
                    angleEnum = DMS;
                    break;
            }

            return angleEnum;
        }

        /// <summary>
        /// Converts constant string to DistEnum
        /// </summary>
        /// <param name="angleUnit"></param>
        public static DistEnum ToDistUnit(string angleUnit)
        {
            DistEnum angleEnum = DistEnum.Meter;

            // The parameter holds a distance unit despite its name; unknown or null strings give
            // DistEnum.Meter.
            switch (angleUnit)
            {
                case Meter:
                    angleEnum = DistEnum.Meter;
                    break;
                case Feet:
                    angleEnum = DistEnum.Feet;
                    break;
                case SurveyFeet:
                    angleEnum = DistEnum.SurveyFeet;
                    break;
            }

            return angleEnum;
        }

        /// <summary>
        /// Converts DistEnum to constant string
        /// </summary>
        /// <param name="angleUnit"></param>
        public static string ToDistUnit(DistEnum angleUnit)
        {
            string angleEnum = Meter;

            // Enum values other than the three listed map to the Meter string.
            switch (angleUnit)
            {
                case DistEnum.Meter:
                    angleEnum = Meter;
                    break;
                case DistEnum.Feet:
                    angleEnum = Feet;
                    break;
                case DistEnum.SurveyFeet:
                    angleEnum = SurveyFeet;
                    break;
            }

            return angleEnum;
        }

        #endregion
    }
}
