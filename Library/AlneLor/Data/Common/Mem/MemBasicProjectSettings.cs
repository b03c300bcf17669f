/*
 * Holds project master settings in memory: track type, cant base, reference gauge and
 * vertical-curve rounding method, each kept in a backing field. Every constructor ends in
 * Init(int, double, double, VertAlignRoundingMethod), which sets all four values and marks IsEmpty
 * false. The parameterless constructor then sets IsEmpty back to true, so its defaults of 1, 1.5,
 * 1.435 and NONE count as empty. The string and int constructors first convert the rounding
 * method, falling back to NONE when conversion fails.
 */
using System;

namespace AlneLor.Data.Common.Mem
{
	/// <summary>
	/// Klasse zur Abbildung der Stammdaten
	/// </summary>
	public class MemBasicProjectSettings : BasicProjectSettings
	{
        private const VertAlignRoundingMethod DEFAULT_ROUNDING_METHOD = VertAlignRoundingMethod.NONE;

		public MemBasicProjectSettings()
		{
			Init(1, 1.5, 1.435, VertAlignRoundingMethod.NONE);

            // Must come after Init, because Init sets IsEmpty to false.
            IsEmpty = true;
		}

		public MemBasicProjectSettings(int trackType, double cantBase, double gauge, string verticalCurveMethode)
        {
            VertAlignRoundingMethod roundMethod = VertAlignRoundingMethod.NONE;

            # region bestimmung des RundungsModus

            // A null or empty string skips parsing and keeps NONE. Enum.Parse is case-sensitive
            // and accepts member names or numeric strings. An unknown name throws
            // ArgumentException, which the catch turns into NONE.
            if (!string.IsNullOrEmpty(verticalCurveMethode))
            {
                try
                {
                    roundMethod = (VertAlignRoundingMethod)Enum.Parse(typeof(VertAlignRoundingMethod), verticalCurveMethode);
                }
                catch
                {
                    roundMethod = VertAlignRoundingMethod.NONE;
                }
            }

            #endregion

            Init(trackType, cantBase, gauge, roundMethod);
        }

        public MemBasicProjectSettings(int trackType, double cantBase, double gauge, int verticalCurveMethode)
        {
            VertAlignRoundingMethod roundMethod = VertAlignRoundingMethod.NONE;

            #region bestimmung des RundungsModus

            // Enum.ToObject converts any int without checking that it is a defined member. For
            // example, 42 becomes (VertAlignRoundingMethod)42 rather than NONE.
            try
            {
                roundMethod = (VertAlignRoundingMethod)Enum.ToObject(typeof(VertAlignRoundingMethod), verticalCurveMethode);
            }
            catch
            {
                roundMethod = VertAlignRoundingMethod.NONE;
            }

            #endregion

            Init(trackType, cantBase, gauge, roundMethod);
        }

        public MemBasicProjectSettings(int trackType, double cantBase, double gauge, VertAlignRoundingMethod verticalCurveMethode)
        {
            Init(trackType, cantBase, gauge, verticalCurveMethode);
        }

        #region Implementation MemBasicProjectSettings

        /// <summary>
        /// Marks the settings as non-empty even when called with the default values.
        /// </summary>
        public override void Init(int trackType, double cantBase, double gauge, VertAlignRoundingMethod verticalCurveMethode)
        {
            this.TrackType = trackType;
            this.VerticalCurveMethode = verticalCurveMethode;
            this.CantBase = cantBase;
            this.RefGauge = gauge;

            IsEmpty = false;
        }

        /// <summary>
        /// Copies the four values from another settings object. Its IsEmpty state is not carried
        /// over, so the result is always non-empty. A null argument throws NullReferenceException.
        /// </summary>
        public override void Init(BasicProjectSettings settings)
        {
            Init(settings.TrackType, settings.CantBase,
                        settings.RefGauge, settings.VerticalCurveMethode);
        }

        #endregion

        #region Implementation BasicProjectSettings

        int spoTrackType;

        public override int TrackType
        {
            get
            {
                return spoTrackType;
            }
            set
            {
                spoTrackType = value;
            }
        }

        /// <summary>
        /// The initialiser value is overwritten by Init in every constructor.
        /// </summary>
        VertAlignRoundingMethod spoVerticalCurveMethode = VertAlignRoundingMethod.NONE;

        public override VertAlignRoundingMethod VerticalCurveMethode
        {
            get
            {
                return spoVerticalCurveMethode;
            }
            set
            {
                spoVerticalCurveMethode = value;
            }
        }

        double spoCantBase;

        public override double CantBase
        {
            get
            {
                return spoCantBase;
            }
            set
            {
                spoCantBase = value;
            }
        }

        double spoRefGauge;

        public override double RefGauge
        {
            get
            {
                return spoRefGauge;
            }
            set
            {
                spoRefGauge = value;
            }
        }

        bool spoIsEmpty;

        public override bool IsEmpty
        {
            get
            {
                return spoIsEmpty;
            }
            set
            {
                spoIsEmpty = value;
            }
        }

        #endregion
    }
}
