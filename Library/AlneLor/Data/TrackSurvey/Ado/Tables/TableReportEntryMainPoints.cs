/*
 * Defines the layout of the link table from report entries to main points, mapping each EColumns
 * member to a stored name and SQLite type that TableBase reads through GetColName and GetColType.
 * CreateTable builds the table, then an index on ReportEntry, then the verbose view, in that
 * order.
 */
using System.Collections.Generic;
using System.Data.Common;

using static AlneLor.Data.TrackSurvey.Ado.Tables.TableReportEntryMainPoints;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Link table from report entries to main points, identified by type and index text.
    /// </summary>
    public class TableReportEntryMainPoints : TableBase<EColumns>
    {
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "Id"},

            {EColumns.ReportEntry, "ReportEntry"},
            {EColumns.MainPointType, "MainPointType"},
            {EColumns.MainPointIndex, "MainPointIndex"},

        };

        /// <summary>
        /// The foreign key clause rides on the ReportEntry type text and names the target column as
        /// the literal Id, so it must match the Id column name of tblReportEntry.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "INTEGER NOT NULL"},

            {EColumns.ReportEntry, "INTEGER, FOREIGN KEY (ReportEntry) REFERENCES " +TableReportEntry.TableNameStatic + " (Id)"},

            {EColumns.MainPointType, "TEXT"},
            {EColumns.MainPointIndex, "TEXT"},

        };

        public TableReportEntryMainPoints() : base(TableNameStatic)
        {
        }

        public static string TableNameStatic => "tblReportEntryMainPoints";

        /// <summary>
        /// Static, so other tables can name this key in their own foreign key clauses.
        /// </summary>
        public static string IdColumnName => ColumnNames[EColumns.Id];

        public override string GetTableName()
        {
            return TableName;
        }

        public override string GetColName(EColumns en)
        {
            return ColumnNames[en];
        }

        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        /// <summary>
        /// The ReportEntry index serves lookups of all main points of one entry.
        /// </summary>
        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);

            // Create an index for fast retrieval
            base.CreateIndex(command, EColumns.ReportEntry);

            // Create an verbose view
            CreateVerboseView(command);
        }

        /// <summary>
        /// Each member needs an entry in both dictionaries, or the accessors throw
        /// KeyNotFoundException.
        /// </summary>
        public enum EColumns { Id, ReportEntry, MainPointType, MainPointIndex }

    }
}
