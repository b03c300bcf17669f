using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
using System.Collections.Generic;
using AlneLor.Interfaces.General;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// A ProRail isv exchange format file
    /// </summary>
    /// <see cref="IsvProRailRecord"/>
    public abstract class IsvProRailJob : INameable
    {
        /// <inheritdoc />
        public abstract string Name
        {
            get;
            set;
        }
        
        /// <summary>
        /// Horizontal chord length of the measurement train
        /// </summary>
        public abstract double ChordLengthFwdHorizontal
        {
            get;
            set;
        }
        
        /// <summary>
        /// Horizontal backwards chord length of the measurement train
        /// </summary>
        public abstract double ChordLengthBwdHorizontal
        {
            get;
            set;
        }
        
        /// <summary>
        /// Vertical chord length of the measurement train
        /// </summary>
        public abstract double ChordLengthFwdVertical
        {
            get;
            set;
        }
        
        /// <summary>
        /// Vertical backwards chord length of the measurement train
        /// </summary>
        public abstract double ChordLengthBwdVertical
        {
            get;
            set;
        }

        /// <summary>
        /// The twist base of the measurement train
        /// </summary>
        public abstract double TwistBase
        {
            get;
            set;
        }
        
        /// <summary>
        /// Recalculate the number of points in the reference track
        /// </summary>
        public abstract bool ForceRecalculation
        {
            get;
            set;
        }
        
        /// <inheritdoc cref="IReferenceTrackProvider.ReferenceTrack"/>
        public abstract ReferenceTrack ReferenceTrack
        {
            get;
            set;
        }
        
        /// <summary>
        /// The <see cref="SplineTrack"/> which is imported
        /// </summary>
        public abstract SplineTrack MeasurementTrack
        {
            get;
            set;
        }
        
        /// <summary>
        /// Deletes the <see cref="IsvProRailJob"/>
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Deletes the <see cref="QualityReport.IsvProRailRecord"/>s
        /// </summary>
        public abstract void ClearMeasurePoints();
        
        /// <summary>
       /// Initialize the <see cref="IsvProRailJob"/> based on another <see cref="IsvProRailJob"/>
       /// </summary>
       /// <param name="job"></param>
        public abstract void Init(IsvProRailJob job);

        /// <summary>
        /// Initialize the <see cref="IsvProRailJob"/> with the specified name
        /// </summary>
        /// <param name="name"></param>
        public void Init(string name)
        {
            // 1e8 is used as the chord-length default here, the same value the record deltas use
            // when a value is NaN; the twist base defaults to 3, and no tracks are set.
            Init(name, 1e8, 1e8, 1e8, 1e8, 3, null, null);
        }
        
        /// <summary>
        /// Initialize the <see cref="IsvProRailJob"/> with the specified name and chord lengths
        /// </summary>
        /// <param name="name"></param>
        /// <param name="chordLengthFwdHorizontal"></param>
        /// <param name="chordLengthBwdHorizontal"></param>
        /// <param name="chordLengthFwdVertical"></param>
        /// <param name="chordLengthBwdVertical"></param>
        /// <param name="twistBase"></param>
        public void Init(
            string name,
            double chordLengthFwdHorizontal,
            double chordLengthBwdHorizontal,
            double chordLengthFwdVertical,
            double chordLengthBwdVertical,
            double twistBase
        )
        {
            // Leaves both tracks null; an implementation must accept null for refTrack and
            // measTrack.
            Init(
                name,
                chordLengthFwdHorizontal,
                chordLengthBwdHorizontal,
                chordLengthFwdVertical,
                chordLengthBwdVertical,
                twistBase,
                null,
                null
            );
        }
        
        /// <summary>
        /// Initialize this instance with specified parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="chordLengthFwdHorizontal"></param>
        /// <param name="chordLengthBwdHorizontal"></param>
        /// <param name="chordLengthFwdVertical"></param>
        /// <param name="chordLengthBwdVertical"></param>
        /// <param name="twistBase"></param>
        /// <param name="refTrack"></param>
        /// <param name="measTrack"></param>
        public abstract void Init(
            string name,
            double chordLengthFwdHorizontal,
            double chordLengthBwdHorizontal,
            double chordLengthFwdVertical,
            double chordLengthBwdVertical,
            double twistBase,
            ReferenceTrack refTrack,
            SplineTrack measTrack
        );

        /// <summary>
        /// Get all assigned <see cref="IsvProRailRecord"/>s
        /// </summary>
        /// <returns></returns>
        public abstract List<IsvProRailRecord> GetRecords();
        
    }
}
