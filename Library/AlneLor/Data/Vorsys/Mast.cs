/*
 * Defines an abstract mast with its chainage, lateral offset, height and cant, the delta
 * corrections, orientation values and equipment references. Name and the East, North and Elevation
 * coordinates come from the VelreRo base. The two concrete Init overloads take the trolley
 * calibration from a source mast and pass it to abstract Init overloads. IsClone compares two
 * masts field by field, and ToString builds a one-line dump whose output does not depend on the
 * current culture.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Interfaces.Common;
using AlneLor.Undo;
using System.Globalization;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Vorsys
{
    public abstract class Mast : VelreRo
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double Lateral { get; set; }
        public abstract double Height { get; set; }
        public abstract double Cant { get; set; }
        public abstract BackSight BackSight { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaCant { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract double DeltaStation { get; set; }
        public abstract double OrientationAngle { get; set; }
        public abstract Tribrach Tribrach { get; set; }
        public abstract Side ReferenceHeightRef { get; set; }
        public abstract TrolleyOrientation TrolleyOri { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract Trolley Trolley { get; set; }
        public abstract MastType MastType { get; set; }
        public abstract bool Deleted { get; set; }
        public abstract bool IsChordEndPoint { get; set; }
        public abstract bool IsOriCorrectionEnabled { get; set; }
        public abstract bool Delete();
        public abstract IUndoContainer UndoContainer { get; }

        /// <summary>
        /// A null source mast is not rejected here; it is passed on together with a null
        /// calibration, and the abstract overload must handle that case.
        /// </summary>
        public void Init(Job job, Mast mast)
        {
            TrolleyCalibration calib = null;
            if (mast != null) calib = mast.TrolleyCalibration;
            Init(job, mast, calib);
        }

        /// <summary>
        /// Works the same as the overload above, but also passes the reference track on to the
        /// four-argument abstract Init.
        /// </summary>
        public void Init(Job job, Mast mast, ReferenceTrack referenceTrack)
        {
            TrolleyCalibration calib = null;
            if (mast != null) calib = mast.TrolleyCalibration;
            Init(job, mast, calib, referenceTrack);
        }

        public abstract void Init(Job job, string name, double chainage, double globalChainage, double lateral, double cant,
                 double height, double deltaLateral, double deltaCant, double deltaHeight, double east, double north,
                 double elevation, double oriAngle, double dStation,
                 bool isCorrectionEnabled, MastType mastType, Side referenceHeightRef, Trolley trolley,
                 Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight, ReferenceTrack referenceTrack);

        public abstract void Init(Job job, string name, double chainage, double globalChainage, double lateral, double cant,
                 double height, double deltaLateral, double deltaCant, double deltaHeight, double east, double north,
                 double elevation, double oriAngle, double dStation,
                 bool isCorrectionEnabled, bool isChordEndPoint, MastType mastType, Side referenceHeightRef, Trolley trolley,
                 Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight, ReferenceTrack referenceTrack);

        public abstract void Init(Job job, Mast mast, TrolleyCalibration calibration);
        public abstract void Init(Job job, Mast mast, TrolleyCalibration calibration, ReferenceTrack referenceTrack);
        public abstract Mast Clone(Job tampingrun);

        /// <summary>
        /// Returns false for a null mast. Name, ten double values, both enums and four equipment
        /// references are compared. GlobalChainage, the coordinates, Tribrach, Deleted,
        /// IsChordEndPoint and IsOriCorrectionEnabled are not compared, so masts that differ only
        /// in those still count as clones.
        /// </summary>
        public bool IsClone(Mast mast)
        {
            bool clone = false;
            if (mast != null)
            {
                // Doubles go through Values.IsEqual instead of ==. A reference member matches when
                // both sides are null, or when this side's value accepts the other. BackSight is
                // checked with its own IsClone, while Trolley, TrolleyOri and TrolleyCalibration
                // use Equals.
                if (Name == mast.Name &&
                    Values.IsEqual(Chainage, mast.Chainage) &&
                    Values.IsEqual(Lateral, mast.Lateral) &&
                    Values.IsEqual(Cant, mast.Cant) &&
                    Values.IsEqual(Height, mast.Height) &&
                    Values.IsEqual(DeltaCant, mast.DeltaCant) &&
                    Values.IsEqual(OrientationAngle, mast.OrientationAngle) &&
                    Values.IsEqual(DeltaHeight, mast.DeltaHeight) &&
                    Values.IsEqual(DeltaLateral, mast.DeltaLateral) &&
                    Values.IsEqual(DeltaStation, mast.DeltaStation) &&
                    ReferenceHeightRef == mast.ReferenceHeightRef &&
                    MastType == mast.MastType &&
                    ((BackSight != null && BackSight.IsClone(mast.BackSight)) || (BackSight == null && mast.BackSight == null)) &&
                    ((Trolley != null && Trolley.Equals(mast.Trolley)) || (Trolley == null && mast.Trolley == null)) &&
                    ((TrolleyOri != null && TrolleyOri.Equals(mast.TrolleyOri)) || (TrolleyOri == null && mast.TrolleyOri == null)) &&
                    ((TrolleyCalibration != null && TrolleyCalibration.Equals(mast.TrolleyCalibration)) || (TrolleyCalibration == null && mast.TrolleyCalibration == null))
                    ) clone = true;
            }
            return clone;
        }

        public override string ToString()
        {
            // A NumberFormatInfo created with new is culture-independent, and setting "." keeps
            // the decimal point fixed on any system locale.
            NumberFormatInfo ni = new NumberFormatInfo();
            ni.NumberDecimalSeparator = ".";
            string trolley = "";
            // The trolley text has no leading "; ", so it follows the HeightRef value directly.
            // The trolleyOri text has its own "; " prefix.
            if (Trolley != null) trolley = "Trolley=" + Trolley.Name;
            string trolleyOri = "";
            if (TrolleyOri != null) trolleyOri = "; HeightRef: " + TrolleyOri.HeightRefSide.ToString();

            // Chainage and the three coordinates use the number format StringTable.pao(19433). All
            // other numbers use StringTable.pao(19430).
            return "Name=" + Name +
                "; Chainage=" + Chainage.ToString(StringTable.pao(19433), ni) +
                "; Lateral=" + Lateral.ToString(StringTable.pao(19430), ni) +
                "; Height=" + Height.ToString(StringTable.pao(19430), ni) +
                "; Cant=" + Cant.ToString(StringTable.pao(19430), ni) +
                "; DLateral=" + DeltaLateral.ToString(StringTable.pao(19430), ni) +
                "; DHeight=" + DeltaHeight.ToString(StringTable.pao(19430), ni) +
                "; DCant=" + DeltaCant.ToString(StringTable.pao(19430), ni) +
                "; East=" + East.ToString(StringTable.pao(19433), ni) +
                "; North=" + North.ToString(StringTable.pao(19433), ni) +
                "; Elevation=" + Elevation.ToString(StringTable.pao(19433), ni) +
                "; OriAngle=" + OrientationAngle.ToString(StringTable.pao(19430), ni) +
                "; DStation=" + DeltaStation.ToString(StringTable.pao(19430), ni) +
                "; OriCorrctionEnabled=" + IsOriCorrectionEnabled.ToString() +
                "; MastType=" + MastType.ToString() +
                "; HeightRef=" + ReferenceHeightRef.ToString() + trolley + trolleyOri;
        }
    }
}
