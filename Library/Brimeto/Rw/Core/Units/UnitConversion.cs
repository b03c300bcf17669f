/*
 * Holds factors that convert values from meters or radians into other units by multiplication,
 * e.g. 2 m times ToMillimeter gives 2000 mm.
 */
using System;

namespace Brimeto.Rw.Core.Units
{
    public static class UnitConversion
    {
        public static class Distance
        {
            public const double ToMillimeter = 1000.0;
            public const double ToCentimeter = 100.0;
            public const double ToKilometer = 0.001;

            public const double ToInternationalFeet = 3.280839895013123;
            public const double ToInternationalInches = 39.37007874015748;
            /// <summary>
            /// Equals 1/0.9144, because an international yard is exactly 0.9144 m.
            /// </summary>
            public const double ToInternationalYards = 5000.0 / 4572;
            public const double ToInternationalMile = 0.0006213711922373339;

            /// <summary>
            /// Survey factors follow from 1 m = 39.37 survey inches: feet are 39.37/12 and yards
            /// are 39.37/36.
            /// </summary>
            public const double ToUsSurveyFeet = 3.2808333333333333;
            public const double ToUsSurveyInches = 39.37;
            public const double ToUsSurveyYards = 1.093611111111111;
            public const double ToUsSurveyMile = 0.0006213699494949494;
        }

        public static class Angles
        {
            /// <summary>
            /// Multiplying π/2 rad by these gives 90 degrees or 100 gon.
            /// </summary>
            public const double ToDegree = 180.0 / Math.PI;
            public const double ToGon = 200.0 / Math.PI;
        }
    }
}
