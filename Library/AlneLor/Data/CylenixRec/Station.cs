using System;
using System.Collections.Generic;
using AlneLor.Data.Cylenix;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec {

    /// <summary>
    /// A station with measurement mode 1 or 2 or 3 (containing topo data) in Cylenix
    /// </summary>
    public abstract class Station : BasicStationSetup {

        /// <summary>
        /// Gets or sets whether this station is deleted
        /// </summary>
        public abstract bool Deleted { get; set; }

        /// <summary>
        /// Returns the line measure points of this station. The list can be empty.
        /// </summary>
        public abstract List<LineMeasurePoint> LineMeasurePoints { get; }

        /// <summary>
        /// Each list is of one point kind. Like LineMeasurePoints, a list can be empty.
        /// </summary>
        public abstract List<TopoMeasurePoint> TopoMeasurePoints { get; }
        public abstract List<SensorMeasurePoint> SensorMeasurePoints { get; }
        public abstract List<ControlMeasurePoint> ControlMeasurePoints { get; }
        public abstract List<ProfileMeasurePoint> ProfileMeasurePoints { get; }

        /// <summary>
        /// Returns the count of measureLines
        /// </summary>
        public abstract int MeasureLineCount { get; }
        
        /// <summary>
        /// Returns the measure line at index
        /// </summary>
        public abstract PointMeasureLine GetMeasureLine(int index);

        /// <summary>
        /// Returns the measure line with the given name
        /// </summary>
        public abstract PointMeasureLine GetMeasureLine(string lineName);

        /// <summary>
        /// MeasureLineNames is a name view next to MeasureLines; GetMeasureLine(string) looks a
        /// line up by name.
        /// </summary>
        public abstract List<PointMeasureLine> MeasureLines { get; }
        public abstract List<string>           MeasureLineNames { get; }

        /// <summary>
        /// Joins identity, date, position and every measure line into one string for display or
        /// debugging. It uses culture-formatted numbers and dates, so it is not for parsing.
        /// </summary>
        public override string ToString()
        {
            var str = Name + "/" + StationCode + "/" + Date.ToString() + "/" + East.ToString() + "/" + North.ToString() + "/";
            foreach (var line in MeasureLines)
            {
                // The slash added here follows the trailing slash of the header, so the first line
                // is set off by a double slash.
                str += "/" + line.ToString();
            }

            return str;
        }

        /// <summary>
        /// Lets subclasses record edits so they can be undone.
        /// </summary>
        public abstract IUndoContainer UndoContainer { get; }



        /// <summary>
        /// Used by StationHelper.CleanupStations on stations that have no live points left.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Whether changes to this station are taken over on import.
        /// </summary>
        public abstract bool ImportChanges { get; set; }

        /// <summary>
        /// CleanupStations treats false as "nothing worth keeping" and deletes the station.
        /// </summary>
        public abstract bool ContainsMeasurePoints();

        /// <summary>
        /// Edits this station
        /// </summary>
        public abstract bool Init(Job job, string name, string code, DateTime timeStamp, double instrHeight,
            ResectionType resecType, bool elevComputed, ScaleFactorType scaleType, double scaleFactor,
            double projectionFactor, double hzOrientVal, double east, double north, double elevation,
            double rawElevation, Weather weather, bool deleted);
    }
}
