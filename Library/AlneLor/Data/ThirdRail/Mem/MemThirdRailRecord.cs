using System;



namespace AlneLor.Data.ThirdRail.Mem
{
    /// <summary>
    /// In memory third rail record
    /// </summary>
    public class MemThirdRailRecord : ThirdRailRecord
    {
        // Members ---------------------------------------------------------------

        /// <summary>
        /// Chainage. This is a value of ThirdRailProject::BaseChainage +  ChainageOffset.
        /// </summary>
        private double chainage;
        /// <summary>
        /// Code
        /// </summary>
        private string code;
        /// <summary>
        /// Lateral
        /// </summary>
        private double lateral;
        /// <summary>
        /// Height
        /// </summary>
        private double height;
        /// <summary>
        /// Gauge
        /// </summary>
        private double gauge;
        /// <summary>
        /// Cant
        /// </summary>
        private double cant;
        /// <summary>
        /// Delta lateral factor
        /// </summary>
        private double dLFactor;
        /// <summary>
        /// Delta height factor
        /// </summary>
        private double dHFactor;
        /// <summary>
        /// Delta lateral offset
        /// </summary>
        private double dLOffset;
        /// <summary>
        /// Delta height offset
        /// </summary>
        private double dHOffset;
        /// <summary>
        /// Timestamp
        /// </summary>
        private DateTime timestamp;
        /// <summary>
        /// Timestamp as ulong
        /// </summary>
        private ulong ts;
        /// <summary>
        /// Manual
        /// </summary>
        private bool manual;


        // Accessors --------------------------------------------------------------

        /// <summary>
        /// Chainage. This is a value of ThirdRailProject::BaseChainage +  ChainageOffset.
        /// </summary>
        public override double Chainage { get { return chainage; } }
        /// <summary>
        /// Code
        /// </summary>
        public override string Code { get { return code; } set { code = value; } }
        /// <summary>
        /// Lateral
        /// </summary>
        public override double Lateral { get { return lateral; } set { lateral = value; } }
        /// <summary>
        /// Height
        /// </summary>
        public override double Height { get { return height; } set { height = value; } }
        /// <summary>
        /// Gauge
        /// </summary>
        public override double Gauge { get { return gauge; } set { gauge = value; } }
        /// <summary>
        /// Cant
        /// </summary>
        public override double Cant { get { return cant; } set { cant = value; } }
        /// <summary>
        /// Delta height factor
        /// </summary>
        public override double DeltaHeightFactor { get { return dHFactor; } set { dHFactor = value; } }
        /// <summary>
        /// Delta height offset
        /// </summary>
        public override double DeltaHeightOffset { get { return dHOffset; } set { dHOffset = value; } }
        /// <summary>
        /// Delta lateral factor
        /// </summary>
        public override double DeltaLateralFactor { get { return dLFactor; } set { dLFactor = value; } }
        /// <summary>
        /// Delta lateral offset
        /// </summary>
        public override double DeltaLateralOffset { get { return dLOffset; } set { dLOffset = value; } }
        /// <summary>
        /// Timestamp
        /// </summary>
        public override DateTime Timestamp { get { return timestamp; } set { timestamp = value; } }
        /// <summary>
        /// Timestamp as ulong
        /// </summary>
        public override ulong TS { get { return ts; } set { ts = value; } }
        /// <summary>
        /// Manual
        /// </summary>
        public override bool Manual { get { return manual; } set { manual = value; } }

        /// <summary>
        /// Creation from nothing
        /// </summary>
        public override void Init(ThirdRailProject project, double chainage, string code, double lateral, double height, double gauge, double cant,
            double dLFactor, double dLOffset, double dHFactor, double dHOffset, System.DateTime timestamp, ulong ts, bool manual)
        {
            // Chainage has no setter, so Init is the only place it can be assigned; it is stored
            // as given, with no base chainage added.
            this.chainage = chainage;
            Code = code;
            Lateral = lateral;
            Height = height;
            Gauge = gauge;
            Cant = cant;
            DeltaLateralFactor = dLFactor;
            DeltaLateralOffset = dLOffset;
            DeltaHeightFactor = dHFactor;
            DeltaHeightOffset = dHOffset;
            Timestamp = timestamp;
            TS = ts;
            // Manual is assigned last, but no setter depends on another, so the order of these
            // assignments has no effect.
            Manual = manual;
        }
        /// <summary>
        /// Deletes the record
        /// </summary>
        public override void Delete()
        { }
    }
}
