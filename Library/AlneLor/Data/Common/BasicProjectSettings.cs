/*
 * Holds the project-wide track settings (track type, cant base, reference gauge and vertical curve
 * rounding method) and decides when two sets of settings count as matching. Equals and
 * EqualsWithManuellIntoDBStandard both start from EqualsCantGauge, then each relaxes the
 * comparison of track type and rounding method in its own way. IsValid checks the numeric values
 * against NaN.
 */
using System;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Common
{
    public abstract class BasicProjectSettings
    {
        public abstract void Init(int trackType, double cantBase, double gauge, VertAlignRoundingMethod verticalCurveMethode);
        public abstract void Init(BasicProjectSettings settings);

        public abstract VertAlignRoundingMethod VerticalCurveMethode { get; set; }

        public abstract int TrackType { get; set; }
        public abstract double CantBase { get; set; }
        public abstract double RefGauge { get; set; }

        public abstract bool IsEmpty { get; set; }

        /// <summary>
        /// Valid only when Values.IsNan reports none of TrackType, CantBase and RefGauge as NaN.
        /// </summary>
        public bool IsValid()
            { return !(Values.IsNan(TrackType) || Values.IsNan(CantBase) || Values.IsNan(RefGauge)); }

        public override bool Equals(object obj)
        {
            if (obj is BasicProjectSettings && obj != null)
                { return (Equals((BasicProjectSettings)obj)); }
            return false;
        }

        /// <summary>
        /// A null argument gives false. Cant base and gauge must pass
        /// TrackConstants.CheckTrackParam. Differing rounding methods still match only if this one
        /// is the enum's zero value or the other one is NONE. Differing track types still match
        /// only if either side is Unknown or Manually.
        /// </summary>
        public bool Equals(BasicProjectSettings basicSettings)
        {
            bool result = false;

            if (basicSettings != null)
            {
                result = EqualsCantGauge(basicSettings);

                if (result && VerticalCurveMethode != basicSettings.VerticalCurveMethode)
                    { result = (VerticalCurveMethode == 0 || basicSettings.VerticalCurveMethode == VertAlignRoundingMethod.NONE); }

                if (result && TrackType != basicSettings.TrackType)
                {
                    if (TrackType == Convert.ToInt32(JalneLinTrackType.Unknown) || basicSettings.TrackType == Convert.ToInt32(JalneLinTrackType.Unknown) || TrackType == Convert.ToInt32(JalneLinTrackType.Manually) || basicSettings.TrackType == Convert.ToInt32(JalneLinTrackType.Manually))
                        { result = true; }
                    else
                        { result = false; }
                }
            }

            return result;
        }


        /// <summary>
        /// Cant base is compared first, and gauge only when cant base passes, so both must pass
        /// TrackConstants.CheckTrackParam; a null argument gives false.
        /// </summary>
        public bool EqualsCantGauge(BasicProjectSettings basicSettings)
        {
            bool result = false;

            if (basicSettings != null && TrackConstants.CheckTrackParam(CantBase, basicSettings.CantBase))
                { result = TrackConstants.CheckTrackParam(RefGauge, basicSettings.RefGauge); }

            return result;
        }

        /// <summary>
        /// Like Equals, but the track type rule depends on direction. Manually here matches DBNorm
        /// there, and Unknown on either side matches anything. DBNorm here against Manually there,
        /// or Manually against any type other than DBNorm, does not match. The rounding method rule
        /// is the same as in Equals.
        /// </summary>
        public bool EqualsWithManuellIntoDBStandard(BasicProjectSettings basicSettings)
        {
            bool result = false;

            if (basicSettings != null)
            {
                result = EqualsCantGauge(basicSettings);

                if (result && TrackType != basicSettings.TrackType)
                {
                    result = false;
                    if (TrackType == Convert.ToInt32(JalneLinTrackType.Manually) && basicSettings.TrackType == Convert.ToInt32(JalneLinTrackType.DBNorm))
                        { result = true; }
                    else if (TrackType == Convert.ToInt32(JalneLinTrackType.Unknown) || basicSettings.TrackType == Convert.ToInt32(JalneLinTrackType.Unknown))
                        { result = true; }
                }

                if (result && VerticalCurveMethode != basicSettings.VerticalCurveMethode)
                {
                    if (VerticalCurveMethode == 0 || basicSettings.VerticalCurveMethode == VertAlignRoundingMethod.NONE)
                        { result = true; }
                    else
                        { result = false; }
                }
            }

            return result;
        }
    }
}
