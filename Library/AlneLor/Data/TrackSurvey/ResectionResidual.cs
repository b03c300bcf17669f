/*
 * Defines a resection residual for one named point of a totalstation setup: easting, northing and
 * elevation residuals, CircleHz and CircleV, a distance and an integer Dimension. One Init takes
 * GridResidual and AngleResidual objects. The other takes six separate doubles plus the dimension.
 */
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Util;

namespace AlneLor.Data.TrackSurvey {
    public interface ResectionResidual : IDeletable {
        TotalstationSetup Setup { get; set; }
        string Name { get; set; }

        double Easting { get; set; }
        double Northing { get; set; }
        double Elevation { get; set; }
        double CircleHz { get; set; }
        double CircleV { get; set; }
        double Distance { get; set; }
        int Dimension { get; set; }

        void Init(TotalstationSetup oTotalstationSetup, string name, GridResidual oGridResidual, AngleResidual oAngleResidual, int nDim);

        void Init(TotalstationSetup oTotalstationSetup, string name,
                            double dEast, double dNorth, double dElevation,
                            double dHz, double dV, double SD, int nDim);

        void Init();
        bool HasEqualValues(ResectionResidual other);
    }
}
