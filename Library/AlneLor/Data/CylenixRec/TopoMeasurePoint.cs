/*
 * Abstract topo measure point that adds two Init overloads to MeasurePoint. One takes raw
 * coordinates and instrument readings; the other also takes local coordinates and lateral,
 * elevation and camber deltas. MeasurePointFactory calls the shorter overload with a null
 * alignment whenever no trolley orientation is present. Neither overload takes chainage,
 * inclination, gauge or a point type.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A topo measure point of a station
    /// </summary>
    public abstract class TopoMeasurePoint : MeasurePoint {

        /// <summary>
        /// Initializes the measure point
        /// </summary>
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target,
            Alignment alignment, string name, string code, string measLine, DateTime timestamp, bool deleted,
            double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle);

        /// <summary>
        /// Initializes the measure point
        /// </summary>
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target,
            Alignment alignment, string name, string code, string measLine, DateTime timestamp, bool deleted,
            double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle,
            double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCamber);

        public abstract IUndoContainer UndoContainer { get; }
    }
}
