using System;
using AlneLor.Data.Basic;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A topo point of a result line
    /// </summary>
    public abstract class ResultLineTopoPoint : VelreRo {

        /// <summary>
        /// Gets or sets the name of the line of this toopo point
        /// </summary>
        public abstract string LineName { get; set; }

        /// <summary>
        /// Returns the code
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        /// Returns the date of this point
        /// </summary>
        public abstract DateTime Date { get; }

        /// <summary>
        /// Returns the chainage (CTF)
        /// </summary>
        public abstract double Chainage { get; set; }

        /// <summary>
        /// Returns lines chainage
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Returns the delta lateral relative to the measurement-line
        /// </summary>
        public abstract double DeltaLateral { get; set; }

        /// <summary>
        /// Returns the delta elevation
        /// </summary>
        public abstract double DeltaElevation { get; set; }

        /// <summary>
        /// Initializes the toopo point
        /// </summary>
        public void Init(ResultLine resLine, ResultLineTopoPoint resLineTopoPoint) {
            // Copies every field of another topo point, including both chainages and the date,
            // into this one under the given result line.
            Init(resLine, resLineTopoPoint.Name, resLineTopoPoint.Code, resLineTopoPoint.LineName
                , resLineTopoPoint.Chainage, resLineTopoPoint.GlobalChainage, resLineTopoPoint.East, resLineTopoPoint.North, resLineTopoPoint.Elevation
                , resLineTopoPoint.DeltaLateral, resLineTopoPoint.DeltaElevation, resLineTopoPoint.Date);
        }

        /// <summary>
        /// Initializes the toopo point
        /// </summary>
        public void Init(ResultLine resLine, TopoMeasurePoint topoPoint) {
            // A raw topo measure point has no chainage yet, so both chainages are filled with
            // 1e+08 as a value far outside any real chainage. Code that reads Chainage must treat
            // this value as unset.
            Init(resLine, topoPoint.Name, topoPoint.Code, topoPoint.LineName
                , 1e+08, 1e+08, topoPoint.East, topoPoint.North, topoPoint.Elevation
                , topoPoint.DeltaLateral, topoPoint.DeltaElevation, topoPoint.Date);
        }

        /// <summary>
        /// Initializes the point
        /// </summary>
        public abstract void Init(ResultLine resLine, string name, string code, string measLine, double chainage, double globalChainage, double east, double north, double elevation, double deltaLateral, double deltaElevation, DateTime timestamp);

        /// <summary>
        /// Deletes the point
        /// </summary>
        public abstract void Delete();
    }
}
