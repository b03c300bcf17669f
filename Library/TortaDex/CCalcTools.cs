using System.Linq;
using TortaDex.StationSetup;

namespace TortaDex
{
    /// <summary>
    /// Coordinate helpers for survey calculations.
    /// </summary>
    public static class CCalcTools
    {
        /// <summary>
        /// modes for PolarPoint calculation
        /// </summary>
        public enum POLAR_POINT_CALCULATION_MODE
        {
            USE_NO_REFRACTION_AND_NO_EARTHCURVATURES,
            USE_EARTHCURVATURES_ONLY,
            USE_REFRACTION_AND_EARTHCURVATURES
        }

        /// <summary>
        /// calculates a point in the east,north and elevation system using the polar points model
        /// all angles are in rad, distances in [m]
        /// </summary>
        /// <param name="Stationpoint">the station (startpoint) ,where the measurement is done from</param>
        /// <param name="t">direction angle [rad]</param>
        /// <param name="v">vertical angle [rad]</param>
        /// <param name="sd">slantdistance [m]</param>
        /// <param name="ih">instrument height in [m]</param>
        /// <param name="th">target height in [m]</param>
        /// <param name="scaleSD">scale for skewed distance</param>
        /// <param name="scaleHD">scale for horizontal distance</param>
        /// <param name="refractionCoefficient">refraction coefficient used for calculation</param>
        /// <param name="CalculationMode">polarpoint calculation mode</param>
        public static AIPoint PolarPoint(AIPoint Stationpoint, double t, double v, double sd, double ih, double th,
                                         double scaleSD, double scaleHD, double refractionCoefficient,
                                         POLAR_POINT_CALCULATION_MODE CalculationMode,bool UseScaleSD,bool UseScaleHD)
        {
            IxmeTix.CCommon.Coo3D co = new IxmeTix.CCommon.Coo3D();
            co.dEast = Stationpoint.East;
            co.dNorth = Stationpoint.North;
            co.dHeight = Stationpoint.Elevation;
            IxmeTix.CCommon.Coo3D co2 = new IxmeTix.CCommon.Coo3D();
            // A disabled scale is set to 1.0 so the library call can take it unconditionally.
            if(UseScaleSD==false)
                scaleSD = 1.0;
            if(UseScaleHD == false)
                scaleHD = 1.0;

            switch (CalculationMode)
            {
                // Earth curvature only: this overload is given no refraction coefficient.
                case POLAR_POINT_CALCULATION_MODE.USE_EARTHCURVATURES_ONLY:
                    IxmeTix.Berechnung.CCalc.polarAnhaengen3D(scaleHD, co, t, sd, v, ih, th, ref co2, scaleSD);
                    break;
                case POLAR_POINT_CALCULATION_MODE.USE_NO_REFRACTION_AND_NO_EARTHCURVATURES:
                    IxmeTix.Berechnung.CCalc.polarAnhaengen3D_ohneErdkruemmung(scaleHD, co, t, sd, v, ih, th, ref co2, scaleSD);
                    break;
                // Both corrections are applied, and refractionCoefficient is used only in this
                // mode.
                case POLAR_POINT_CALCULATION_MODE.USE_REFRACTION_AND_EARTHCURVATURES:
                    IxmeTix.Berechnung.CCalc.polarAnhaengen3D(co, t, sd, v, ih, th, ref co2, scaleSD, scaleHD, refractionCoefficient);
                    break;
            }
            // An unmatched mode leaves co2 at its default coordinates. The target height is stored
            // on the result point.
            return new AIPoint() { East = co2.dEast, North = co2.dNorth, Elevation = co2.dHeight,TH=th };

        }
    }
}
