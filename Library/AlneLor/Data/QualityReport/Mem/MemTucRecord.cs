/*
 * Keeps one quality-report record wholly in memory by backing every overridden TucRecord property
 * with a private field that the getter and setter read and write directly. A record can be filled
 * in two ways: one positional call to Init that sets all values together, or later assignment to
 * single properties. Both paths end in the same fields, so there is no other shared state and no
 * call order to keep. The parameterless constructor gives each new record a uniform starting value
 * through Init.
 */
namespace AlneLor.Data.QualityReport.Mem
{
    public class MemTucRecord : TucRecord
    {
        /// <summary>
        /// Gives every property a known starting value, so a record read before any data is loaded
        /// never returns an uninitialised mix of zeros and nulls.
        /// </summary>
        public MemTucRecord()
        {
            // The same literal fills every double argument below. A new record therefore reads
            // 100000000.0 from each numeric property, not 0, until Init or a setter replaces it.
            var dblPrecision = 100000000.0;
            // The parent is passed as null and each string as empty, not null. The argument count
            // must match Init exactly: one parent, two doubles, five strings, twenty-five doubles
            // and a Side. Because every double here is identical, the order of the numeric
            // arguments does not matter in this call.
            this.Init(null, dblPrecision, dblPrecision, "", "", "", "", "",
                dblPrecision, dblPrecision, dblPrecision, dblPrecision, dblPrecision,
                dblPrecision, dblPrecision, dblPrecision, dblPrecision, dblPrecision,
                dblPrecision, dblPrecision, dblPrecision, dblPrecision, dblPrecision,
                dblPrecision, dblPrecision, dblPrecision, dblPrecision, dblPrecision,
                dblPrecision, dblPrecision, dblPrecision, dblPrecision, dblPrecision,
                Side.NONE);
        }

        /// <summary>
        /// Every property below has a private backing field that is read and written with no checks
        /// or conversion. Any double, including NaN or negative values, and any string, including
        /// null, is stored exactly as given.
        /// </summary>
        private double _chainage;
        public override double Chainage { get => _chainage; set => _chainage = value; }

        private double _globalChainage;
        public override double GlobalChainage { get => _globalChainage; set => _globalChainage = value; }

        private string _elemTypeInfo;
        public override string ElemTypeInfo { get => _elemTypeInfo; set => _elemTypeInfo = value; }

        private double _trackEast;
        public override double TrackEast { get => _trackEast; set => _trackEast = value; }

        private double _trackNorth;
        public override double TrackNorth { get => _trackNorth; set => _trackNorth = value; }

        private double _trackElevation;
        public override double TrackElevation { get => _trackElevation; set => _trackElevation = value; }

        private double _trackCant;
        public override double TrackCant { get => _trackCant; set => _trackCant = value; }

        private double _measEast;
        public override double MeasEast { get => _measEast; set => _measEast = value; }

        private double _measNorth;
        public override double MeasNorth { get => _measNorth; set => _measNorth = value; }

        private double _measElevationLeft;
        public override double MeasElevationLeft { get => _measElevationLeft; set => _measElevationLeft = value; }

        private double _measElevationRight;
        public override double MeasElevationRight { get => _measElevationRight; set => _measElevationRight = value; }

        private double _measCant;
        public override double MeasCant { get => _measCant; set => _measCant = value; }

        private double _lateral;
        public override double Lateral { get => _lateral; set => _lateral = value; }

        private double _deltaElevationLeft;
        public override double DeltaElevationLeft { get => _deltaElevationLeft; set => _deltaElevationLeft = value; }

        private double _deltaElevationRight;
        public override double DeltaElevationRight { get => _deltaElevationRight; set => _deltaElevationRight = value; }

        private double _twist3m;
        public override double Twist3m { get => _twist3m; set => _twist3m = value; }

        private double _measHorVersine20m;
        public override double MeasHorVersine20m { get => _measHorVersine20m; set => _measHorVersine20m = value; }

        private double _designedHorVersine20m;
        public override double DesignedHorVersine20m { get => _designedHorVersine20m; set => _designedHorVersine20m = value; }

        private double _diffToPrevHorVersine;
        public override double DiffToPrevHorVersine { get => _diffToPrevHorVersine; set => _diffToPrevHorVersine = value; }

        private double _measVertVersine;
        public override double MeasVertVersine { get => _measVertVersine; set => _measVertVersine = value; }

        private double _designedVertVersine;
        public override double DesignedVertVersine { get => _designedVertVersine; set => _designedVertVersine = value; }

        private double _gauge;
        public override double Gauge { get => _gauge; set => _gauge = value; }

        private double _averageGauge;
        public override double AverageGauge { get => _averageGauge; set => _averageGauge = value; }

        private string _name;
        public override string Name { get => _name; set => _name = value; }

        private string _code;
        public override string Code { get => _code; set => _code = value; }

        private string _elemTypeHor;
        public override string ElemTypeHor { get => _elemTypeHor; set => _elemTypeHor = value; }

        private string _elemTypeVert;
        public override string ElemTypeVert { get => _elemTypeVert; set => _elemTypeVert = value; }

        private double _twist2_5m;
        public override double Twist2_5m { get => _twist2_5m; set => _twist2_5m = value; }

        private double _twist5m;
        public override double Twist5m { get => _twist5m; set => _twist5m = value; }

        private double _twist10m;
        public override double Twist10m { get => _twist10m; set => _twist10m = value; }

        private double _measHorVersine10m;
        public override double MeasHorVersine10m { get => _measHorVersine10m; set => _measHorVersine10m = value; }

        private double _designedHorVersine10m;
        public override double DesignedHorVersine10m { get => _designedHorVersine10m; set => _designedHorVersine10m = value; }

        /// <summary>
        /// HRef is the only property of enum type. The constructor sets it to Side.NONE, so a
        /// record keeps that value until Init or the setter assigns another side.
        /// </summary>
        private Side _href;
        public override Side HRef { get => _href; set => _href = value; }

        /// <summary>
        /// Copies each argument into its property in one call. The parent argument is accepted but
        /// this method stores no field for it. Callers must keep the positional order with care,
        /// because most parameters are doubles and a swap still compiles. For example, twists go
        /// 2.5 m, 3 m, 5 m, 10 m, and the 10 m versine pair comes before the 20 m pair, so passing
        /// them in property order would silently exchange values.
        /// </summary>
        public override void Init(Tuc parent, double chainage, double globalChainage, string name, string code, string elemInfoType, string elemTypeHor, string elemTypeVert, double trackEast, double trackNorth, double trackElevation, double trackCant, double measEast, double measNorth, double measElevationLeft, double measElevationRight, double measCant, double lateral, double deltaElevationLeft, double deltaElevationRight, double twist2_5m, double twist3m, double twist5m, double twist10m, double measHorVersine10m, double designedHorVersine10m, double measHorVersine20m, double designedHorVersine20m, double diffToPrevHorVersine, double measVertVersine, double designedVertVersine, double gauge, double averageGauge, Side href)
        {
            // Assignment goes through the virtual property setters rather than straight to the
            // fields. A further subclass that overrides a property therefore receives these values
            // through its own setter.
            this.Chainage = chainage;
            this.GlobalChainage = globalChainage;
            this.Name = name;
            this.Code = code;
            this.ElemTypeInfo = elemInfoType;
            this.ElemTypeHor = elemTypeHor;
            this.ElemTypeVert = elemTypeVert;
            this.TrackEast = trackEast;
            this.TrackNorth = trackNorth;
            this.TrackElevation = trackElevation;
            this.TrackCant = trackCant;
            this.MeasEast = measEast;
            this.MeasNorth = measNorth;
            this.MeasElevationLeft = measElevationLeft;
            this.MeasElevationRight = measElevationRight;
            this.MeasCant = measCant;
            this.Lateral = lateral;
            this.DeltaElevationLeft = deltaElevationLeft;
            this.DeltaElevationRight = deltaElevationRight;
            this.Twist2_5m = twist2_5m;
            this.Twist3m = twist3m;
            this.Twist5m = twist5m;
            this.Twist10m = twist10m;
            // These assignments run 20 m before 10 m, unlike the parameter list. The order is
            // harmless because each setter writes only its own field.
            this.MeasHorVersine20m = measHorVersine20m;
            this.DesignedHorVersine20m = designedHorVersine20m;
            this.MeasHorVersine10m = measHorVersine10m;
            this.DesignedHorVersine10m = designedHorVersine10m;
            this.DiffToPrevHorVersine = diffToPrevHorVersine;
            this.MeasVertVersine = measVertVersine;
            this.DesignedVertVersine = designedVertVersine;
            this.Gauge = gauge;
            this.AverageGauge = averageGauge;
            // No value is checked or derived here. Init overwrites every field on each call, so
            // calling it again fully replaces earlier data rather than merging with it.
            this.HRef = href;
        }
    }
}
