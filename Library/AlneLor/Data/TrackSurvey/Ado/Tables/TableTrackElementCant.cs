/*
 * Defines the TrackElementCant table over the shared TableTrackElement columns. It calls HideEntry
 * for the symbol, radius, slope, tangent, height and rounding columns, which leaves CantValue and
 * RampRatio in place. CreateTable adds the verbose view once the base table exists.
 */
using System.Data.Common;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableTrackElementCant : TableTrackElement
    {
        public TableTrackElementCant() : base(TableNameStatic)
        {
            HideEntry(EColumns.Symbol);
            HideEntry(EColumns.Radius);
            HideEntry(EColumns.RadiusBegin);
            HideEntry(EColumns.Slope);
            HideEntry(EColumns.TangentLengthBegin);
            HideEntry(EColumns.HeightBegin);
            HideEntry(EColumns.RoundingTypeBegin);
        }
        public static string TableNameStatic => "TrackElementCant";

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateVerboseView(command);
        }
    }
}
