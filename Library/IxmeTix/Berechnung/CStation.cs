using System;

namespace IxmeTix.Berechnung
{
    /// <summary>
    /// This class provides weighting functions and data structures
    /// for measurements taken at a station.
    /// </summary>
    public static class CStation
    {
        /// <summary>
        /// Mathematical zero
        /// </summary>
        public const Double MATHNULL = 1.0E-8;

        /// <summary>
        /// Determinates a no-dimension-weight h for a height-measurement
        /// </summary>
        /// <param name="rStdDevVz">
        /// Standard deviation of vertical angle measurement in (rho)
        /// </param>
        /// <param name="rStdDevDist">
        /// Standard deviation of distance measurement in (m)
        /// </param>
        /// <param name="rVzAngle">
        /// Vertical angle in rho with input-orientation (0=zenith)
        /// </param>
        /// <param name="rDist">
        /// Distance in m
        /// </param>
        /// <param name="rHeightWeight">
        /// WMS-parameter
        /// </param>
        /// <returns>
        /// h  where: H=sqrt(mathNull/h)
        /// </returns>
        public static double GetDHWeight(double rStdDevVz, double rStdDevDist, double rVzAngle, double rDist, double rHeightWeight)
        {
            // Raising the slope-reduced distance to the power rHeightWeight lets that exponent set
            // how quickly the weight falls with distance. The standard deviation arguments are not
            // used.
            double dHelp = Math.Pow(rDist * Math.Sin(rVzAngle), rHeightWeight);
            // Below MATHNULL the reciprocal would blow up, or divide by zero, so a fixed large
            // weight of about 1e16 is used. Example: a distance of 100 m at zenith angle π/2 with
            // exponent 1 gives dHelp = 100 and a weight of 0.01.
            if (dHelp > MATHNULL)
                dHelp = 1.0 / dHelp;
            else
                dHelp = 9.999999999999998E+15;
            return dHelp;
        }

        /// <summary>
        /// Determinates a no-dimension-weight h for a height-measurement
        /// </summary>
        /// <param name="rStdDevVz">
        /// Standard deviation of vertical angle measurement in (rho)
        /// </param>
        /// <param name="rStdDevDist">
        /// Standard deviation of distance measurement in (m)
        /// </param>
        /// <param name="rVzAngle">
        /// Vertical angle in rho with input-orientation (0=zenith)
        /// </param>
        /// <param name="rDist">
        /// Distance in m
        /// </param>
        /// <param name="rHeightWeight">
        /// WMS-parameter
        /// </param>
        /// <param name="distlimit">
        /// Lower limit for the horizontal distance
        /// </param>
        /// <returns>
        /// h  where: H=sqrt(mathNull/h)
        /// </returns> 
        public static double GetDHWeight(double rStdDevVz, double rStdDevDist, double rVzAngle, double rDist, double rHeightWeight, double distlimit)
        {
            double dHelp;
            // Reduced distances at or below distlimit are replaced by distlimit·sin(Vz), so short
            // sights do not get very large weights. Example: a limit of 5 and a distance of 2 at
            // Vz π/2 gives dHelp = 5 and a weight of 0.2. This overload applies no exponent.
            if (rDist * Math.Sin(rVzAngle) <= distlimit)
                dHelp = distlimit * Math.Sin(rVzAngle);
            else
                dHelp = rDist * Math.Sin(rVzAngle);
            // The same guard as above covers a limit of zero or a vertical angle near 0 or π.
            if (dHelp > MATHNULL)
                dHelp = 1.0 / dHelp;
            else
                dHelp = 9.999999999999998E+15;
            return dHelp;
        }

        /// <summary>
        /// Determinates a no dimension weighting factor for reduced
        /// horizontal distance
        /// </summary>
        /// <param name="rStdDevVz">
        /// Standard deviation of vertical-angle measurement in .00100 gon
        /// </param>
        /// <param name="rStdDevDist">
        /// Standard deviation of distance measurement in (mm)
        /// </param>
        /// <param name="rVzAngle">
        /// Vertical angle in rho with input-orientation (0=zenith)
        /// </param>
        /// <param name="rDist">
        /// Distance in m
        /// </param>
        /// <param name="n">
        /// weighting-factor for mreduced horizontal distance
        /// </param>
        ///  <param name="c">
        /// upper limit for an unmodified distance
        /// </param>
        /// <returns>
        /// -w  where: D=sqrt(mathnull/w)
        /// </returns>
        public static double GetDHWeight_2(double rStdDevVz, double rStdDevDist, double rVzAngle, double rDist, double n, int c)
        {
            // Full weight of 1 is the default up to the limit c.
            double w = 1.0;    // Need Weight for distance
            double cf = Convert.ToDouble(c);
            // Distances up to c keep weight 1; beyond c the weight falls as (c/d)^n. Example: c =
            // 50, d = 100 and n = 2 give w = 0.25.
            if (rDist <= cf)
            {
                w = 1.0;
            }
            else
            {
                w = Math.Pow(cf / rDist, n);
                // This clamp only takes effect when n is negative, and it keeps the weight from
                // going above 1.
                if (w > 1.0)
                {
                    w = 1.0;
                }
            }
            return w;
        }


        /// <summary>
        /// This structure contains measured data 
        /// </summary>
        public struct CLCMEASUREDATA
        {
            public string strName;
            public double rHzAngle;
            public double rStdDevHz1;
            public double rStdDevHz2;
            public double rVzAngle;
            public double rStdDevVz;
            public double rDistance;
            public double rStdDevDi1;
            public double rStdDevDi2;
            public double rReflHeight;
            public double rEast;
            public double rNorth;
            public bool bCoordExist;
            public double rHeight;
            public bool bHeightExist;
            public bool bHeight;
            public bool bAngle;
            public bool bDistance;
            public double rWeightHz;
            public double rWeightDi;
            public double rWeightZ;
            public double rResE;
            public double rResN;
            public double rResH;
            public double rResHz;
            public double rResLat;
            public double rResDi;
            /// <summary>
            /// Free-use integer slot carried along with each observation; its meaning comes from
            /// the caller.
            /// </summary>
            public long lParam;
        }

        /// <summary>
        /// This structure contains station data
        /// </summary>
        public struct CLCSTATIONDATA
        {
            public string strName;
            public double rEast;
            public double rNorth;
            public bool bCoord;
            public double rHeight;
            public bool bHeight;
            public double rInstHeight;
            public double rStdDevPoint;
            public double rStdDevHeight;
            public double rStdDevEast;
            public double rStdDevNorth;
            public double rStdDevOrient;
            public double rStdDevOrientY;
            public double rStdDevOrientZ;
            public double rStdDev0;
            public double rStdDevScale;
        }


    }
}
