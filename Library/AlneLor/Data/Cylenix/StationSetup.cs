/*
 * Adds two ways to fill a BasicStationSetup: an abstract Init taking every value, and one taking
 * another BasicStationSetup as its source.
 */
using System;

namespace AlneLor.Data.Cylenix {
    public abstract class StationSetup : BasicStationSetup {
        public abstract void Init(string name, string code, double east, double north, double elevation, double instrHeight,
            double scaleFactor, double projectionScale, double hzOri, double rawElev,
            ScaleFactorType scaleType, ResectionType resectionType, bool elevComputed,
            DateTime date,
            Tribrach tribrach, Weather weather);

        public abstract void Init(BasicStationSetup station);
    }
}
