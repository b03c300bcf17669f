/*
 * Holds one PSR data record purely in memory. Every property is a plain field read and write with
 * no persistence, and Init sets all values at once through those property setters. The
 * parameterless constructor sets each numeric field to 100000000 and the point type to UNKNOWN.
 * The copying constructor passes the source record, with a null job, to the base class's
 * two-argument Init.
 */
namespace AlneLor.Data.Specials.Psr.Mem
{
    public class MemPsrDataRecord : PsrDataRecord
    {
        private string mName;
        private double mChainage;
        private double mGlobalChainage;
        private double mDeltaHeight;
        private double mDeltaLateral;
        private double mDeltaCant;
        private double mGauge;
        private VorsysPointType mPointType;
        
        public MemPsrDataRecord()
        {
            Init(null, "", 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, VorsysPointType.UNKNOWN);
        }

        public MemPsrDataRecord(PsrDataRecord record)
        {
            Init(null, record);
        }

        public override string Name
        {
            get => mName;
            set => mName = value;
        }

        public override double Chainage
        {
            get => mChainage;
            set => mChainage = value;
        }

        public override double GlobalChainage
        {
            get => mGlobalChainage;
            set => mGlobalChainage = value;
        }

        public override double DeltaHeight
        {
            get => mDeltaHeight;
            set => mDeltaHeight = value;
        }

        public override double DeltaLateral
        {
            get => mDeltaLateral;
            set => mDeltaLateral = value;
        }

        public override double DeltaCant
        {
            get => mDeltaCant;
            set => mDeltaCant = value;
        }

        public override double Gauge
        {
            get => mGauge;
            set => mGauge = value;
        }

        public override VorsysPointType PointType
        {
            get => mPointType;
            set => mPointType = value;
        }

        /// <summary>
        /// The job argument is not used, because this record keeps no link to a job. Values go
        /// through the properties, so a subclass that overrides a setter has that override run here
        /// as well.
        /// </summary>
        public override void Init(PsrJob job, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double deltaCant,
            double gauge, VorsysPointType pointType)
        {
            Name = name;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            DeltaHeight = deltaHeight;
            DeltaLateral = deltaLateral;
            DeltaCant = deltaCant;
            Gauge = gauge;
            PointType = pointType;
        }

        public override void Delete()
        {
        }
    }
}
