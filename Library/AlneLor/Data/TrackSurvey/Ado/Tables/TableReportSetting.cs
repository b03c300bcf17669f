/*
 * Describes the fixed tblReportSetting table of key-value rows, each tied by a foreign key to
 * tblQualityreport. Static dictionaries give the column names and SQL types, and UniqueColumns
 * lists Qualityreport and Key for the GetUniqueList override. CreateTable runs the base creation,
 * then an index on those two columns, then CreateVerboseView.
 */
using System.Collections.Generic;
using System.Data.Common;

using static AlneLor.Data.TrackSurvey.Ado.Tables.TableReportSetting;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableReportSetting : TableBase<EColumns>
    {
        public TableReportSetting() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "tblReportSetting";

        /// <summary>
        /// Static and read from ColumnNames, so it returns "Id".
        /// </summary>
        public static string IdColumnName => ColumnNames[EColumns.Id];

        public override string GetTableName()
        {
            return TableNameStatic;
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
        /// Returns the shared static list itself, so a caller that changes it changes it for every
        /// instance.
        /// </summary>
        public override List<EColumns> GetUniqueList()
        {
            return UniqueColumns;
        }

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);

            // Create an index for fast retrieval
            base.CreateIndex(command, EColumns.Qualityreport, EColumns.Key, false);

            // Create an verbose view
            CreateVerboseView(command);
        }

        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "Id"},
            {EColumns.Qualityreport, "Qualityreport"},
            {EColumns.Key, "Key"},
            {EColumns.Value, "Value"},
            {EColumns.Misc, "Misc"}
        };

        /// <summary>
        /// With TableQualityreport's statics resolved, the Qualityreport text reads "INTEGER,
        /// FOREIGN KEY (Qualityreport) REFERENCES tblQualityreport (Id)".
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "INTEGER NOT NULL"},
            {EColumns.Qualityreport, "INTEGER, FOREIGN KEY (Qualityreport) REFERENCES "+ TableQualityreport.TableNameStatic + " (" + TableQualityreport.IdColumnName +")"},
            {EColumns.Key, "TEXT" },
            {EColumns.Value, "TEXT" },
            {EColumns.Misc, "TEXT"},
        };

        /// <summary>
        /// The pair matches the two columns of the index made in CreateTable.
        /// </summary>
        internal static readonly List<EColumns> UniqueColumns = new List<EColumns> { EColumns.Qualityreport, EColumns.Key };

        public enum EColumns { Id, Qualityreport, Key, Value, Misc }
    }
}
