/*
 * Creates a measure point in the data factory's CylenixRec store from raw values. It builds a line
 * measure point when a trolley orientation is present and a topo point otherwise. Only line points
 * get a point type, which is resolved from the given type and the code.
 */
using System;
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;


internal class MeasurePointFactory {
    public static LinePointType ResolveLinePointType(LinePointType pointType, string code) {
        //-----------------------------------------------------------------------------
        // Determine point type
        //-----------------------------------------------------------------------------
        if (String.IsNullOrEmpty(code.Trim()) || pointType == LinePointType.Pole || pointType == LinePointType.Constraint) {
            return pointType;
        }
        return LinePointType.Coded;
    }

    public static void AddMeasurePoint(DataFactory df, AlneLor.Data.CylenixRec.Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target,
        AlneLor.Data.CylenixRec.Alignment alignment, string name, string code, string measLine, DateTime timestamp, bool deleted, double east,
        double north, double elevation, double edmDistance, double horCircle, double vertCircle, double truechainage,
        double globalChainage, double inclination, double gauge, LinePointType lpType) {
        //-----------------------------------------------------------------------------
        // create the measurepoint in the datafactory
        //-----------------------------------------------------------------------------
        if (trolleyOri != null) {
            LinePointType pointType = ResolveLinePointType(lpType, code);
            df.CylenixRecData.MeasureData.CreateLineMeasurePoint().Init(station, weather, trolley, trolleyOri, target, null, name, code,
                measLine, timestamp, deleted, east, north, elevation, edmDistance, horCircle, vertCircle, truechainage, globalChainage, inclination, gauge, pointType);
            return;
        }
        // Topo points receive no chainages, inclination, gauge or point type; those arguments are
        // dropped here.
        df.CylenixRecData.MeasureData.CreateTopoMeasurePoint().Init(station, weather, trolley, trolleyOri, target, null, name, code, measLine, timestamp, deleted, east, north, elevation, edmDistance, horCircle, vertCircle);
    }
}
