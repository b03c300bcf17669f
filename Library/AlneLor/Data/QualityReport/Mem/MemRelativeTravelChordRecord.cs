
/*
 * Holds one measurement record in memory: a name and code, two position values, horizontal and
 * vertical versines on a long and a short chord, radius, curvature, twist, measured cant and
 * gauge, slope and a side reference. Each overridden property reads and writes its own backing
 * field with no checks. Init fills all of them in one call, assigning through those properties
 * rather than the fields.
 */
namespace AlneLor.Data.QualityReport.Mem
{
    public class MemRelativeTravelChordRecord : RelativeTravelChordRecord
    {
        private string name;
        private string code;
        private double chainage;
        private double globalChainage;
        private double horVersLongChord;
        private double horVersShortChord;
        private double vertVersLongChord;
        private double vertVersShortChord;
        private double radius;
        private double curvature;
        private double twist;
        private double measCant;
        private double measGauge;
        private double slope;
        private Side hRef;

        public MemRelativeTravelChordRecord()
        {
            // Every numeric value starts at 100000000.0 rather than zero, so code reading a fresh
            // record sees that number until Init or a setter replaces it.
            double dv = 100000000.0;
            // The first argument is passed as null, the text values as empty strings, and the side
            // reference starts as Side.NONE.
            Init(null, "", "", dv, dv, dv, dv, dv, dv, dv, dv, dv, dv, dv, dv, Side.NONE);
        }

        public override string Name { get => name; set => name = value; }
        public override string Code { get => code; set => code = value; }
        public override double Chainage { get => chainage; set => chainage = value; }
        public override double GlobalChainage { get => globalChainage; set => globalChainage = value; }
        public override double HorVersineLongChord { get => horVersLongChord; set => horVersLongChord = value; }
        public override double HorVersineShortChord { get => horVersShortChord; set => horVersShortChord = value; }
        public override double VertVersineLongChord { get => vertVersLongChord; set => vertVersLongChord = value; }
        public override double VertVersineShortChord { get => vertVersShortChord; set => vertVersShortChord = value; }
        public override double Radius { get => radius; set => radius = value; }
        public override double Curvature { get => curvature; set => curvature = value; }
        public override double Twist { get => twist; set => twist = value; }
        public override double MeasCant { get => measCant; set => measCant = value; }
        public override double MeasGauge { get => measGauge; set => measGauge = value; }
        public override double Slope { get => slope; set => slope = value; }
        public override Side HRef { get => hRef; set => hRef = value; }

        /// <summary>
        /// Arguments map to properties by position, and twelve of them are doubles, so swapping two
        /// of them still compiles and silently stores values under the wrong property.
        /// </summary>
        public override void Init(RelativeTravelChord relativeTravelChord, string name, string code, double chainage, double globalChainage,
            double horVersLongChord, double horVersShortChord, double vertVersLongChord, double vertVersShortChord, double radius, double curvature,
            double twist, double measCant, double measGauge, double slope, Side hRef)
        {
            // Values go through the overridden properties, so a subclass overriding a setter also
            // sees every Init call, including the one made from the constructor.
            this.Name = name;
            this.Code = code;
            this.Chainage = chainage;
            this.GlobalChainage = globalChainage;
            this.HorVersineLongChord = horVersLongChord;
            this.HorVersineShortChord = horVersShortChord;
            this.VertVersineLongChord = vertVersLongChord;
            this.VertVersineShortChord = vertVersShortChord;
            this.Radius = radius;
            this.Curvature = curvature;
            this.Twist = twist;
            this.MeasCant = measCant;
            this.MeasGauge = measGauge;
            this.Slope = slope;
            this.HRef = hRef;
        }
    }
}
