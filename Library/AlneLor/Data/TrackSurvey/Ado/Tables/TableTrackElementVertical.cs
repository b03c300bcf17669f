/*
 * Defines the TrackElementVertical table over the shared track element columns and calls HideEntry
 * for the ones a height change does not use. CreateTable adds the verbose view after the base
 * table.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Hight change
    /// </summary>
    public class TableTrackElementVertical : TableTrackElement
    {
        /// <summary>
        /// Keeps Slope, RadiusBegin, TangentLengthBegin, HeightBegin and RoundingTypeBegin, which
        /// the horizontal table hides. It hides that table's Symbol and Radius along with the cant
        /// columns and ElementType.
        /// </summary>
        public TableTrackElementVertical() : base(TableNameStatic)
        {
            HideEntry(EColumns.Symbol);
            HideEntry(EColumns.Radius);
            HideEntry(EColumns.CantValue);
            HideEntry(EColumns.RampRatio);
            HideEntry(EColumns.ElementType);
        }

        public static string TableNameStatic => "TrackElementVertical";

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateVerboseView(command);
        }
    }
}
