/*
 * Pairs a refraction value with an earth-curvature flag and converts it to and from the
 * RefractionType enumeration. The four presets match the four enum members. The implicit
 * conversion turns an enum value into its preset. ToRefractionType goes the other way by comparing
 * the stored refraction against 0, 0.13 and 0.142 within a tolerance the caller supplies.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Totalstations
{
    public readonly struct AtmosphericCorrection
    {
        /// <summary>
        /// The default value has refraction 0 and curvature false, which ToRefractionType maps back
        /// to RefractionType.None.
        /// </summary>
        public static AtmosphericCorrection None => default;

        public static AtmosphericCorrection Curv_Only => new AtmosphericCorrection(0.0, true);
        public static AtmosphericCorrection Factor_0_13 => new AtmosphericCorrection(0.13, true);
        public static AtmosphericCorrection Factor_0_142 => new AtmosphericCorrection(0.142, true);

        private readonly double m_refractionAngle;
        private readonly bool m_curvatureOfEarth;




        public double Refraction
        {
            get { return m_refractionAngle; }
        }

        public bool Curvature
        {
            get { return m_curvatureOfEarth; }
        }

        public AtmosphericCorrection(double Refraction, bool Curvature)
        {
            this.m_refractionAngle = Refraction;
            this.m_curvatureOfEarth = Curvature;
        }

        /// <summary>
        /// Curvature false yields None whatever the refraction is. Otherwise the checks run in
        /// order. Example: refraction 0.1405 with epsilon 0.005 misses 0 and misses 0.13
        /// (difference 0.0105), but matches 0.142 (difference 0.0015). With an epsilon as large as
        /// 0.2, a refraction of 0.13 would already match the first check and return Curv_Only.
        /// </summary>
        public RefractionType ToRefractionType(double RefractionEpsilon)
        {
            if (Curvature == false)
                return RefractionType.None;

            double refraction = Math.Abs(this.Refraction);
            double epsilon = RefractionEpsilon;

            if (refraction < epsilon)
                return RefractionType.Curv_Only;
            if (Math.Abs(this.Refraction - 0.13) < RefractionEpsilon)
                return RefractionType.Factor_0_13;

            if (Math.Abs(this.Refraction - 0.142) < RefractionEpsilon)
                return RefractionType.Factor_0_142;

            // This is reached when curvature is set but the refraction matches no preset, e.g. 0.2
            // with epsilon 0.001.
            throw new InvalidCastException();
        }

        public static implicit operator AtmosphericCorrection(RefractionType type)
        {
            switch (type)
            {
                case RefractionType.None: return None;
                case RefractionType.Curv_Only: return Curv_Only;
                case RefractionType.Factor_0_13: return Factor_0_13;
                case RefractionType.Factor_0_142: return Factor_0_142;
                // Any enum value other than the four listed throws.
                default: throw new NotImplementedException();
            }
        }
    }
}
