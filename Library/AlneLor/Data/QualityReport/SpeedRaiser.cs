/*
 * Abstract speed-raiser result set: a named IReferenceTrackProvider that owns a list of
 * SpeedRaiserRecord rows, set up by Init(name) and emptied by ClearSpeedRaiserRecords.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    public abstract class SpeedRaiser : IReferenceTrackProvider
    {
        #region "Properties"
        public abstract string Name { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract string DataSource { get; set; }
        /// <summary>
        /// Getter only, so callers can change the list's contents but cannot replace the list.
        /// </summary>
        public abstract List<SpeedRaiserRecord> SpeedRaiserRecords { get; }
        #endregion"Properties"

        #region "Init"
        /// <summary>
        /// Only the name is passed; ReferenceTrack and DataSource are set through their properties.
        /// </summary>
        public abstract void Init(string name);
        #endregion"Init"

        #region "Delete"
        public abstract void Delete();
        public abstract void ClearSpeedRaiserRecords();

        #endregion"Delete"
    }
}
