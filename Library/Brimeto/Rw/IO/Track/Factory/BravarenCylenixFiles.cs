/*
 * Extends AlignmentFiles with an optional global start and end station. Both default to null.
 * DesignAlignmentTrackBuilder copies them when it is constructed and hands them to the track
 * conversion.
 */
using JalneLin;

namespace Brimeto.Rw.IO.Track.Factory
{
    /// <summary>
    /// JalneLin file definitions. Files can be hor/ver/cant or hor/chainage/ver/cant.
    /// </summary>
    public class BravarenCylenixFiles : AlignmentFiles
    {
        private double? _importGlobalStartStation = null;
        private double? _importGlobalEndStation = null;

        public BravarenCylenixFiles(string horFile, string verFile, string cantFile)
            : base(horFile, verFile, cantFile)
        { }

       

        public BravarenCylenixFiles(string horFile, string chainageFile, string verFile, bool verticalRefersToChainage, 
            string cantFile, bool cantRefersToChainage)
            : base(horFile, chainageFile, verFile, verticalRefersToChainage, cantFile, cantRefersToChainage)
        { }

        /// <summary>
        /// Leaving this null passes null through to ConvertToBSplineTrackAlignment. Set it before
        /// the builder is created, since the builder copies it only once.
        /// </summary>
        public double? ImportGlobalStartStation
        {
            get { return _importGlobalStartStation; }
            set { _importGlobalStartStation = value; }
        }

        public double? ImportGlobalEndStation
        {
            get { return _importGlobalEndStation; }
            set { _importGlobalEndStation = value; }
        }
    }
}
