/*
 * Defines the TrackElementHorizontal table over the shared track element columns and calls
 * HideEntry for those it does not use. CreateTable builds the base table first and then its
 * verbose view.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Direction change
    /// </summary>
    public class TableTrackElementHorizontal : TableTrackElement
    {
        /// <summary>
        /// Symbol and Radius stay unhidden here, unlike in the cant and vertical tables. The cant
        /// columns, slope, ElementType and the begin-related columns are all hidden.
        /// </summary>
        public TableTrackElementHorizontal() : base(TableNameStatic)
        {
            HideEntry(EColumns.RadiusBegin);
            HideEntry(EColumns.CantValue);
            HideEntry(EColumns.RampRatio);
            HideEntry(EColumns.Slope);
            HideEntry(EColumns.TangentLengthBegin);
            HideEntry(EColumns.HeightBegin);
            HideEntry(EColumns.ElementType);
            HideEntry(EColumns.RoundingTypeBegin);
        }

        public static string TableNameStatic => "TrackElementHorizontal";
        
        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateVerboseView(command);
        }
    }
}
