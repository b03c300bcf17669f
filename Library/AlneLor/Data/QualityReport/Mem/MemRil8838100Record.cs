/*
 * Holds one record of track values in memory: a name and chainage, sixteen delta values, cant and
 * its average, twist, gauge and radius. The sixteen delta values cover every combination of left
 * or right, lateral or height, ascending or descending, and raw or averaged. The only constructor
 * takes all twenty-three values and hands them straight to Init, which assigns each through its
 * overridden property. Each property simply reads or writes its own backing field. Init is public,
 * so an existing record can be refilled in place with the same argument list.
 */
namespace AlneLor.Data.QualityReport.Mem
{
    public class MemRil8838100Record : Ril8838100Record
    {
        /// <summary>
        /// There are twenty-three backing fields, one per overridden property. Their order here
        /// does not match the constructor or Init argument order, so map values by parameter name,
        /// not by field position.
        /// </summary>
        private double twist;
        private double gauge;
        private double radius;
        private double chainage;
        private string name;
        /// <summary>
        /// These are raw delta fields. The averaged counterparts declared further down follow the
        /// same side, axis and direction naming, so each raw field has exactly one averaged
        /// partner.
        /// </summary>
        private double leftDeltaMovingLateralAsc;
        private double leftDeltaMovingHeightAsc;
        /// <summary>
        /// Cant and its average sit between the left ascending and left descending delta fields
        /// here, but they come after all sixteen delta values in the argument lists.
        /// </summary>
        private double cant;
        private double cantAverage;
        private double leftDeltaMovingLateralDesc;
        private double leftDeltaMovingHeightDesc;
        private double rightDeltaMovingLateralAsc;
        private double rightDeltaMovingHeightAsc;
        private double rightDeltaMovingLateralDesc;
        private double rightDeltaMovingHeightDesc;
        private double leftDeltaMovingAverageLateralAsc;
        private double leftDeltaMovingAverageHeightAsc;
        private double leftDeltaMovingAverageLateralDesc;
        private double leftDeltaMovingAverageHeightDesc;
        private double rightDeltaMovingAverageLateralAsc;
        private double rightDeltaMovingAverageHeightAsc;
        private double rightDeltaMovingAverageLateralDesc;
        private double rightDeltaMovingAverageHeightDesc;

        /// <summary>
        /// There is no parameterless constructor, so every instance is created with all
        /// twenty-three values supplied; a caller lacking some value must still pass a number for
        /// it.
        /// </summary>
        public MemRil8838100Record(string name, double chainage, double leftDeltaMovingLateralAsc, double leftDeltaMovingHeightAsc,
            double leftDeltaMovingLateralDesc, double leftDeltaMovingHeightDesc, double rightDeltaMovingLateralAsc,
            double rightDeltaMovingHeightAsc, double rightDeltaMovingLateralDesc, double rightDeltaMovingHeightDesc,
            double leftDeltaMovingAverageLateralAsc, double leftDeltaMovingAverageHeightAsc, double leftDeltaMovingAverageLateralDesc,
            double leftDeltaMovingAverageHeightDesc, double rightDeltaMovingAverageLateralAsc, double rightDeltaMovingAverageHeightAsc,
            double rightDeltaMovingAverageLateralDesc, double rightDeltaMovingAverageHeightDesc, double cant, double cantAverage,
            double twist, double gauge, double radius)
        {
            // Arguments are forwarded unchanged and in the same order, so any change to Init's
            // parameter list has to be mirrored here.
            this.Init(name, chainage, leftDeltaMovingLateralAsc, leftDeltaMovingHeightAsc, leftDeltaMovingLateralDesc,
                leftDeltaMovingHeightDesc, rightDeltaMovingLateralAsc, rightDeltaMovingHeightAsc, rightDeltaMovingLateralDesc,
                rightDeltaMovingHeightDesc, leftDeltaMovingAverageLateralAsc, leftDeltaMovingAverageHeightAsc,
                leftDeltaMovingAverageLateralDesc, leftDeltaMovingAverageHeightDesc, rightDeltaMovingAverageLateralAsc,
                rightDeltaMovingAverageHeightAsc, rightDeltaMovingAverageLateralDesc, rightDeltaMovingAverageHeightDesc,
                cant, cantAverage, twist, gauge, radius);
        }

        /// <summary>
        /// Takes a string then twenty-two doubles, bound by position: left raw deltas, right raw
        /// deltas, left averages, right averages, each in the order lateral ascending, height
        /// ascending, lateral descending, height descending, followed by cant, cant average, twist,
        /// gauge and radius. Swapping two doubles still compiles and silently stores the values
        /// under the wrong properties.
        /// </summary>
        public void Init(string name, double chainage, double leftDeltaMovingLateralAsc, double leftDeltaMovingHeightAsc,
            double leftDeltaMovingLateralDesc, double leftDeltaMovingHeightDesc, double rightDeltaMovingLateralAsc,
            double rightDeltaMovingHeightAsc, double rightDeltaMovingLateralDesc, double rightDeltaMovingHeightDesc,
            double leftDeltaMovingAverageLateralAsc, double leftDeltaMovingAverageHeightAsc, double leftDeltaMovingAverageLateralDesc,
            double leftDeltaMovingAverageHeightDesc, double rightDeltaMovingAverageLateralAsc, double rightDeltaMovingAverageHeightAsc,
            double rightDeltaMovingAverageLateralDesc, double rightDeltaMovingAverageHeightDesc, double cant, double cantAverage,
            double twist, double gauge, double radius)
        {
            // No value is validated or converted; whatever the caller passes, including NaN or
            // infinity, is stored as given.
            this.Name = name;
            this.Chainage = chainage;
            this.LeftDeltaMovingLateralAsc = leftDeltaMovingLateralAsc;
            this.LeftDeltaMovingHeightAsc = leftDeltaMovingHeightAsc;
            this.LeftDeltaMovingLateralDesc = leftDeltaMovingLateralDesc;
            this.LeftDeltaMovingHeightDesc = leftDeltaMovingHeightDesc;
            this.RightDeltaMovingLateralAsc = rightDeltaMovingLateralAsc;
            this.RightDeltaMovingHeightAsc = rightDeltaMovingHeightAsc;
            this.RightDeltaMovingLateralDesc = rightDeltaMovingLateralDesc;
            this.RightDeltaMovingHeightDesc = rightDeltaMovingHeightDesc;
            // Averaged values are stored independently of the raw ones. Nothing here derives one
            // from the other, so the caller must supply both consistently.
            this.LeftDeltaMovingAverageLateralAsc = leftDeltaMovingAverageLateralAsc;
            this.LeftDeltaMovingAverageHeightAsc = leftDeltaMovingAverageHeightAsc;
            this.LeftDeltaMovingAverageLateralDesc = leftDeltaMovingAverageLateralDesc;
            this.LeftDeltaMovingAverageHeightDesc = leftDeltaMovingAverageHeightDesc;
            this.RightDeltaMovingAverageLateralAsc = rightDeltaMovingAverageLateralAsc;
            this.RightDeltaMovingAverageHeightAsc = rightDeltaMovingAverageHeightAsc;
            this.RightDeltaMovingAverageLateralDesc = rightDeltaMovingAverageLateralDesc;
            this.RightDeltaMovingAverageHeightDesc = rightDeltaMovingAverageHeightDesc;
            // Assignments go through the overridden properties, so a subclass that overrides a
            // setter also intercepts the call made from the constructor.
            this.Cant = cant;
            this.CantAverage = cantAverage;
            this.Twist = twist;
            this.Gauge = gauge;
            this.Radius = radius;
        }

        /// <summary>
        /// These overrides read and write the backing fields directly. A getter returns the last
        /// value set by Init or by its own setter, with no caching or computation.
        /// </summary>
        public override double Twist { get => twist; set => twist = value; }
        public override double Gauge { get => gauge; set => gauge = value; }
        public override double Radius { get => radius; set => radius = value; }
        public override double Chainage { get => chainage; set => chainage = value; }
        public override string Name { get => name; set => name = value; }
        public override double LeftDeltaMovingLateralAsc { get => leftDeltaMovingLateralAsc; set => leftDeltaMovingLateralAsc = value; }
        public override double LeftDeltaMovingHeightAsc { get => leftDeltaMovingHeightAsc; set => leftDeltaMovingHeightAsc = value; }
        public override double Cant { get => cant; set => cant = value; }
        public override double CantAverage { get => cantAverage; set => cantAverage = value; }
        public override double LeftDeltaMovingLateralDesc { get => leftDeltaMovingLateralDesc; set => leftDeltaMovingLateralDesc = value; }
        public override double LeftDeltaMovingHeightDesc { get => leftDeltaMovingHeightDesc; set => leftDeltaMovingHeightDesc = value; }
        public override double RightDeltaMovingLateralAsc { get => rightDeltaMovingLateralAsc; set => rightDeltaMovingLateralAsc = value; }
        public override double RightDeltaMovingHeightAsc { get => rightDeltaMovingHeightAsc; set => rightDeltaMovingHeightAsc = value; }
        public override double RightDeltaMovingLateralDesc { get => rightDeltaMovingLateralDesc; set => rightDeltaMovingLateralDesc = value; }
        public override double RightDeltaMovingHeightDesc { get => rightDeltaMovingHeightDesc; set => rightDeltaMovingHeightDesc = value; }
        /// <summary>
        /// The averaged delta properties mirror the raw ones above. Left and right, ascending and
        /// descending are separate values, so reading the wrong one of these similarly named
        /// members gives a plausible but wrong number.
        /// </summary>
        public override double LeftDeltaMovingAverageLateralAsc { get => leftDeltaMovingAverageLateralAsc; set => leftDeltaMovingAverageLateralAsc = value; }
        public override double LeftDeltaMovingAverageHeightAsc { get => leftDeltaMovingAverageHeightAsc; set => leftDeltaMovingAverageHeightAsc = value; }
        public override double LeftDeltaMovingAverageLateralDesc { get => leftDeltaMovingAverageLateralDesc; set => leftDeltaMovingAverageLateralDesc = value; }
        public override double LeftDeltaMovingAverageHeightDesc { get => leftDeltaMovingAverageHeightDesc; set => leftDeltaMovingAverageHeightDesc = value; }
        public override double RightDeltaMovingAverageLateralAsc { get => rightDeltaMovingAverageLateralAsc; set => rightDeltaMovingAverageLateralAsc = value; }
        public override double RightDeltaMovingAverageHeightAsc { get => rightDeltaMovingAverageHeightAsc; set => rightDeltaMovingAverageHeightAsc = value; }
        public override double RightDeltaMovingAverageLateralDesc { get => rightDeltaMovingAverageLateralDesc; set => rightDeltaMovingAverageLateralDesc = value; }
        public override double RightDeltaMovingAverageHeightDesc { get => rightDeltaMovingAverageHeightDesc; set => rightDeltaMovingAverageHeightDesc = value; }
    }
}
