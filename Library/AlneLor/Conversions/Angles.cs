/*
 * Converts between radians and gon by multiplying or dividing by Geometry.RHO, so each method
 * undoes the other up to rounding.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Conversions
{
    public static class Angles
    {
        public static double Rad2Gon(double rad)
        {
            return rad * Geometry.RHO;
        }

        public static double Gon2Rad(double gon)
        {
            return gon / Geometry.RHO;
        }
    }
}
