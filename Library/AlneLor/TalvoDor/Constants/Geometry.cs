/*
 * Conversion constants for angles and for survey and international feet.
 */
using System;

namespace AlneLor.TalvoDor.Constants {
    public static class Geometry {
        /// <summary>
        /// Radians times RHO give gon; for example, 1 rad times RHO is about 63.662.
        /// </summary>
        public const double RHO = 200.0 / Math.PI;

        public const double SURVEYFTMETER = 1200.0 / 3937.0;
        public const double METERSURVEYFT = 3937.0 / 1200.0;

        public const double INTFTMETER = 0.3048;
        public const double METERINTFT = 1.0 / INTFTMETER;
    }
}
