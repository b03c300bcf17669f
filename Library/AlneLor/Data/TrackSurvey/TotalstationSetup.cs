/*
 * Describes one totalstation setup: its position, scale and scale type, TachyHeight, orientation
 * and projection scale, plus the totalstation, weather and resection type. The two Init overloads
 * differ in taking coordinates as three doubles or as one BasicPoint, and the BasicPoint form
 * takes no name. Backsights and observations are returned as lists.
 */
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.TrackSurvey {
    public interface TotalstationSetup : ISetup {
        string Code { get; set; }

        double East { get; set; }
        double North { get; set; }
        double Elevation { get; set; }
        double Scale { get; set; }
        Enums.EScaleType ScaleType { get; set; }
        double TachyHeight { get; set; }

        Totalstation TotalstationOb { get; set; }
        Weather WeatherOb { get; set; }
        ResectionType StationType { get; set; }
        double Orientation { get; set; }
        double ProjScale { get; set; }
        /// <summary>
        /// Neither Init overload takes a value for Misc, so it is set only through this property.
        /// </summary>
        int Misc { get; set; }

        void Init(string strName, Job job, string strCode, string strTimeStamp, double dEast, double dNorth, double dElevation, double dScale, Enums.EScaleType eScaleType, double dOrientation, double dTachyHeight, double dProjScale, Totalstation totalstation, Weather weather, ResectionType eStationType);

        void Init(Job job, BasicPoint coordinates, string strCode, string strTimeStamp, double dScale, Enums.EScaleType eScaleType, double dOrientation, double dTachyHeight, double dProjScale, Totalstation totalstation, Weather weather, ResectionType eStationType);

        void Delete();

        List<SetupBacksight> GetBacksights();
        List<AlneLor.Data.Cylenix.Observation> GetObservations();

        bool HasEqualValues(TotalstationSetup other);
    }
}
