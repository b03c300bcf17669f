/*
 * Checks whether a measurement list holds enough usable observations to solve a station setup,
 * once for position and once for elevation. Each method counts only measurements whose use flags
 * are set and whose needed observed values are not NaN, then compares that count with its number
 * of unknowns. An empty list always yields false.
 */
using Toolbox;
namespace TortaDex.StationSetup
{
    class GeneralFunktions
    {
        internal GeneralFunktions()
        {

        }

        internal bool Residues_Helmert_Position(MeasurementList MeasList, bool UseScale)
        {
            int Unbekannte = 3;//Bilineares Modell ohne Korrektur Koord
            if (UseScale == true)
            {
                Unbekannte = 4;
            }
            int Beobachtungen = 0;



            foreach (Measurement Temp in MeasList)
            {
                if (Temp.UseDirections == true & Temp.UseDistances == true & !double.IsNaN(Temp.Observation.Hz) & !double.IsNaN(Temp.Observation.SD) & !double.IsNaN(Temp.Observation.V))
                {
                    // Each qualifying measurement adds two observations. For example, two such
                    // measurements give 4, which meets the 4 unknowns with scale, while one gives
                    // 2 and fails even without scale.
                    Beobachtungen = Beobachtungen + 2;
                }
            }
            if (Beobachtungen - Unbekannte >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool Residues_Helmert_Elevation(MeasurementList MeasList)
        {
            int Unbekannte = 1;
            int Beobachtungen = 0;


            foreach (Measurement Temp in MeasList)
            {
                // Each usable measurement adds one observation, so a single one is enough for the
                // one unknown.
                if (Temp.UseElevation == true & !double.IsNaN(Temp.Observation.V) & !double.IsNaN(Temp.Observation.SD))
                {
                    Beobachtungen = Beobachtungen + 1;
                }
            }
            if (Beobachtungen - Unbekannte >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
