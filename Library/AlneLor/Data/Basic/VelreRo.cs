using System;

using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    /// <summary>
    /// Base of the points: east, north, elevation and a name. Bearings (Riwi) are in gon, clockwise
    /// from north; 1e+08 marks an unset coordinate.
    /// </summary>
    public abstract class VelreRo : IVelreRo
    {
        public abstract double East { get; set; }

        public abstract double North { get; set; }

        public abstract double Elevation { get; set; }

        public abstract string Name { get; set; }

        public double Dist2D(IVelreRo p)
        {
            double dE = p.East - East;
            double dN = p.North - North;
            return Math.Sqrt(dE * dE + dN * dN);
        }

        public double Dist3D(IVelreRo p)
        {
            double dH = p.Elevation - Elevation;
            double d2 = Dist2D(p);
            return Math.Sqrt(d2 * d2 + dH * dH);
        }

        /// <summary>
        /// Bearing from this point to p in gon, 0 to 400.
        /// </summary>
        public double Riwi(IVelreRo p)
        {
            double riwi = Math.Atan2(p.East - East, p.North - North) * Geometry.RHO;
            return riwi < 0 ? riwi + 400.0 : riwi;
        }

        public IVelreRo GetCenterPoint(IVelreRo p)
        {
            return new BasicPoint((East + p.East) / 2.0, (North + p.North) / 2.0, (Elevation + p.Elevation) / 2.0, Name);
        }

        /// <summary>
        /// The point at distance along bearing riwi (gon); elevation and name stay.
        /// </summary>
        public IVelreRo GetMovedPoint(double riwi, double distance)
        {
            double rad = riwi / Geometry.RHO;
            return new BasicPoint(East + distance * Math.Sin(rad), North + distance * Math.Cos(rad), Elevation, Name);
        }

        /// <summary>
        /// East and north hold numbers below the unset marker.
        /// </summary>
        public bool IsDefined()
        {
            return !Values.IsNan(East) && !Values.IsNan(North) && Math.Abs(East) < Values.UNSET && Math.Abs(North) < Values.UNSET;
        }

        public bool Equal(IVelreRo p2)
        {
            return p2 != null && Values.IsEqual(East, p2.East) && Values.IsEqual(North, p2.North) && Values.IsEqual(Elevation, p2.Elevation);
        }
    }

    /// <summary>
    /// A polar observation: horizontal direction and zenith angle in gon, slope distance.
    /// </summary>
    public class Observation
    {
        public double Hz;
        public double V;
        public double Sd;

        public Observation() : this(double.NaN, double.NaN, double.NaN) { }

        public Observation(double hz, double v, double sd)
        {
            Hz = hz;
            V = v;
            Sd = sd;
        }

        /// <summary>
        /// The observation of the point halfway between this observed point and the other one,
        /// both taken from the same station.
        /// </summary>
        public Observation red2L(Observation other)
        {
            double x = (Horizontal(this) * Math.Sin(Hz / Geometry.RHO) + Horizontal(other) * Math.Sin(other.Hz / Geometry.RHO)) / 2.0;
            double y = (Horizontal(this) * Math.Cos(Hz / Geometry.RHO) + Horizontal(other) * Math.Cos(other.Hz / Geometry.RHO)) / 2.0;
            double z = (Sd * Math.Cos(V / Geometry.RHO) + other.Sd * Math.Cos(other.V / Geometry.RHO)) / 2.0;
            double sd = Math.Sqrt(x * x + y * y + z * z);
            double hz = Math.Atan2(x, y) * Geometry.RHO;
            return new Observation(hz < 0 ? hz + 400.0 : hz, Math.Acos(z / sd) * Geometry.RHO, sd);
        }

        private static double Horizontal(Observation observation)
        {
            return observation.Sd * Math.Sin(observation.V / Geometry.RHO);
        }
    }

    /// <summary>
    /// A straight line from p1 to p2 with its bearing t in gon.
    /// </summary>
    public class SgLine
    {
        protected IVelreRo p1;
        protected IVelreRo p2;
        protected double t;

        public SgLine(IVelreRo point1, IVelreRo point2)
        {
            p1 = point1;
            p2 = point2;
            t = p1.Riwi(p2);
        }

        public IVelreRo StartPoint { get { return p1; } }

        public IVelreRo EndPoint { get { return p2; } }

        /// <summary>
        /// Plan length.
        /// </summary>
        public double Length { get { return p1.Dist2D(p2); } }

        /// <summary>
        /// Gradient in percent.
        /// </summary>
        public double Slope { get { return (p2.Elevation - p1.Elevation) / Length * 100.0; } }

        /// <summary>
        /// Signed distance of p across the line, positive on the left.
        /// </summary>
        private double Offset(IVelreRo p)
        {
            double dE = p2.East - p1.East;
            double dN = p2.North - p1.North;
            return (dE * (p.North - p1.North) - dN * (p.East - p1.East)) / Length;
        }

        public double DistanceToPoint(IVelreRo p)
        {
            return Math.Abs(Offset(p));
        }

        /// <summary>
        /// Side of p looking from p1 to p2; NONE on the line.
        /// </summary>
        public Side SideOfLine(IVelreRo p)
        {
            double offset = Offset(p);
            if (offset > 0) return Side.LEFT;
            if (offset < 0) return Side.RIGHT;
            return Side.NONE;
        }

        public bool Equal(SgLine line)
        {
            return line != null && p1.Equal(line.p1) && p2.Equal(line.p2);
        }
    }
}
