using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import;
using AlneLor.Data.Cylenix.Import.JobXml;

namespace AlneLor.Data.Cylenix.Import.JobXml.Misc
{
    public class Utils
    {
        /// <summary>
        /// A null weather returns sd unchanged. Otherwise sd is scaled by the ppm factor: sd 0.002
        /// with factor 1.5 gives 0.003.
        /// </summary>
        public static double GetCorrectedSD(double sd, Weather weather)
        {
            return weather != null 
                ? sd * weather.GetPpmSdFactor() 
                : sd;
        }

        /// <summary>
        /// true for projectType.GEDOTRACK or projectType.TRACKBAR
        /// </summary>
        /// <param name="projType">project type to test</param>
        /// <returns>true for a project type whose records are imported</returns>
        public static bool IsTARecImportProjectType(ProjectType projType)
        {
            // Every other project type returns false, including any value added to ProjectType
            // later.
            switch (projType)
            {
                case ProjectType.GEDOTRACK:
                case ProjectType.TRACKBAR:
                    return true;
                default:
                    break;
            }

            return false;
        }
    }
}
