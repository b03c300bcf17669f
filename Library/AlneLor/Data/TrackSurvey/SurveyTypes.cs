using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.TrackSurvey
{
    /// <summary>
    /// What the survey points (stakeout, control, topo) have in common as survey points; their
    /// values come through IBasicPoint and IObservationData.
    /// </summary>
    public interface IBasicSurveyPoint
    {
    }

    /// <summary>
    /// One measured distance with its height difference.
    /// </summary>
    public class SurveyMeasurement
    {
        public double Distance { get; set; }
        public double HeightDifference { get; set; }
    }

    /// <summary>
    /// The station of a stakeout point with its horizontal and its canted measurement.
    /// </summary>
    public class SurveyMeasurementSet
    {
        public double dStation { get; set; }
        public SurveyMeasurement MeasurementHorizontal { get; set; }
        public SurveyMeasurement MeasurementCanted { get; set; }
    }

    /// <summary>
    /// A lateral and height pair with the cant beside it; immutable like LateralHeight.
    /// </summary>
    public class LateralHeightCant : LateralHeight
    {
        public double Cant { get; }

        public LateralHeightCant(double lateral, double height, double cant)
            : base(lateral, height)
        {
            Cant = cant;
        }
    }

    /// <summary>
    /// The track a job was measured on: its name and hash.
    /// </summary>
    public class TrackData
    {
        public string Name { get; }
        public string Hash { get; }

        public TrackData(string name, string hash)
        {
            Name = name;
            Hash = hash;
        }
    }
}

namespace AlneLor.Data.TrackSurvey.Types
{
    /// <summary>
    /// Standard errors of a resection in east, north and elevation.
    /// </summary>
    public class ResectionErrorValues
    {
        public double East { get; }
        public double North { get; }
        public double Elevation { get; }

        public ResectionErrorValues(double east, double north, double elevation)
        {
            East = east;
            North = north;
            Elevation = elevation;
        }
    }
}

namespace AlneLor.Data.TrackSurvey.Util
{
    /// <summary>
    /// Grid residual of a resection point in north, east and elevation.
    /// </summary>
    public class GridResidual
    {
        public double North { get; set; }
        public double East { get; set; }
        public double Elevation { get; set; }
    }

    /// <summary>
    /// Observation residual of a resection point: circles in gon and slope distance.
    /// </summary>
    public class AngleResidual
    {
        public double CircleHz { get; set; }
        public double CircleV { get; set; }
        public double SlopeDistance { get; set; }
    }

    /// <summary>
    /// Differences between a surveyed control point and the backsight of the same name: grid
    /// (measured minus reference coordinates), observation (control point minus the backsight's
    /// first observation; angles in gon) and, along the line of sight, the angle, the lateral
    /// offset it makes at the horizontal distance and the horizontal distance difference.
    /// </summary>
    public class ObservationDelta
    {
        public SurveyControlPoint Controlpoint { get; }
        public bool IsValid { get; }
        public double DeltaEast { get; }
        public double DeltaNorth { get; }
        public double DeltaElevation { get; }
        public double DeltaHz { get; }
        public double DeltaV { get; }
        public double DeltaSD { get; }
        public double DeltaAngle { get; }
        public double DeltaLateral { get; }
        public double DeltaDistance { get; }

        public ObservationDelta(SurveyControlPoint controlpoint, SetupBacksight backsight)
        {
            Controlpoint = controlpoint;
            if (controlpoint == null || backsight == null)
                return;
            var observations = backsight.GetObservations();
            if (observations == null || observations.Count == 0)
                return;
            var reference = observations[0];

            DeltaEast = controlpoint.East - backsight.RefEast;
            DeltaNorth = controlpoint.North - backsight.RefNorth;
            DeltaElevation = controlpoint.Elevation - backsight.RefElevation;
            DeltaHz = NormalizeGon(controlpoint.Hz - reference.Hz);
            DeltaV = controlpoint.V - reference.V;
            DeltaSD = controlpoint.SD - reference.Sd;

            double horizontal = controlpoint.SD * Math.Sin(controlpoint.V * Math.PI / 200.0);
            double referenceHorizontal = reference.Sd * Math.Sin(reference.V * Math.PI / 200.0);
            DeltaAngle = DeltaHz;
            DeltaLateral = horizontal * Math.Sin(DeltaHz * Math.PI / 200.0);
            DeltaDistance = horizontal - referenceHorizontal;
            IsValid = !double.IsNaN(DeltaHz) && !double.IsNaN(DeltaDistance);
        }

        private static double NormalizeGon(double gon)
        {
            if (gon > 200.0) return gon - 400.0;
            if (gon < -200.0) return gon + 400.0;
            return gon;
        }
    }
}
