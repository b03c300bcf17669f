/*
 * Describes the fixed tblReportEntry table, keeping its column name and SQL type dictionaries as
 * instance fields. Each instance therefore builds its own copies, and the ReportSetup type text
 * reads TableReportSetup's static name and Id column when the instance is made. CreateTable runs
 * the base creation, then three CreateIndex calls and CreateVerboseView, all on one command.
 */
using System.Collections.Generic;
using System.Data.Common;

using static AlneLor.Data.TrackSurvey.Ado.Tables.TableReportEntry;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableReportEntry : TableBase<EColumns>
    {
        /// <summary>
        /// LocalStationHi and LocalStationLo map to "StationHi" and "StationLo", so SQL must use
        /// the dictionary value, not the enum name.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "Id"},

            {EColumns.ReportSetup, "ReportSetup"},
            {EColumns.ChainageHi, "ChainageHi"},
            {EColumns.ChainageLo, "ChainageLo"},
            {EColumns.Name, "Name"},
            {EColumns.Code, "Code"},
            {EColumns.Time, "Time"},
            {EColumns.Origin, "Origin"},

            {EColumns.Lateral, "Lateral"},
            {EColumns.Height, "Height"},
            {EColumns.Cant, "Cant"},
            {EColumns.TrackDeltaLateral, "TrackDeltaLateral"},
            {EColumns.TrackDeltaHeight, "TrackDeltaHeight"},
            {EColumns.TrackDeltaCant, "TrackDeltaCant"},
            {EColumns.StakeoutZHeight, "StakeoutZHeight"},
            {EColumns.GradientZHeight, "GradientZHeight"},

            {EColumns.LocalStationHi, "StationHi"},
            {EColumns.LocalStationLo, "StationLo"},
            {EColumns.DeviationTrafo, "DeviationTrafo"},

            {EColumns.IsDeleted, "IsDeleted"},

            {EColumns.Misc, "Misc"},

        };

        /// <summary>
        /// The ReportSetup text appends a FOREIGN KEY clause after a comma, built from
        /// TableReportSetup's static members. IsDeleted gets 0 when an insert leaves it out.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "INTEGER NOT NULL"},

            {EColumns.ReportSetup, "INTEGER, FOREIGN KEY (ReportSetup) REFERENCES " +TableReportSetup.TableNameStatic + " ("+TableReportSetup.IdColumnName+ ")"},
            {EColumns.ChainageHi, "REAL"},
            {EColumns.ChainageLo, "REAL"},
            {EColumns.Name, "TEXT"},
            {EColumns.Code, "TEXT"},
            {EColumns.Time, "TEXT"},
            {EColumns.Origin, "TEXT"},

            {EColumns.Lateral, "REAL"},
            {EColumns.Height, "REAL"},
            {EColumns.Cant, "REAL"},
            {EColumns.TrackDeltaLateral, "REAL"},
            {EColumns.TrackDeltaHeight, "REAL"},
            {EColumns.TrackDeltaCant, "REAL"},
            {EColumns.StakeoutZHeight, "REAL"},
            {EColumns.GradientZHeight, "REAL"},

            {EColumns.LocalStationHi, "REAL"},
            {EColumns.LocalStationLo, "REAL"},
            {EColumns.DeviationTrafo, "REAL"},

            {EColumns.IsDeleted, "INTEGER NOT NULL DEFAULT 0"},

            {EColumns.Misc, "TEXT"},

        };

        /// <summary>
        /// Field initializers run before this body, so both dictionaries exist once construction
        /// finishes.
        /// </summary>
        public TableReportEntry() : base(TableNameStatic)
        {
        }

        public static string TableNameStatic => "tblReportEntry";

        /// <summary>
        /// An instance property because ColumnNames is an instance field; it returns "Id".
        /// </summary>
        public string IdColumnName => ColumnNames[EColumns.Id];

        /// <summary>
        /// Returns the inherited TableName; the constructor passed TableNameStatic to the base.
        /// </summary>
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
        /// The ChainageHi/ChainageLo index covers both columns in one call, with false as its last
        /// argument. The indexes follow the base creation and come before the view.
        /// </summary>
        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);

            // Create an index for fast retrieval
            base.CreateIndex(command, EColumns.ReportSetup);

            // Create an index for fast retrieval
            base.CreateIndex(command, EColumns.ChainageHi, EColumns.ChainageLo, false);

            // Create an index for fast retrieval
            base.CreateIndex(command, EColumns.Origin);

            // Create an verbose view
            CreateVerboseView(command);
        }

        /// <summary>
        /// The enum order matches the dictionary insertion order, and every member needs an entry
        /// in both dictionaries.
        /// </summary>
        public enum EColumns { Id, ReportSetup, ChainageHi, ChainageLo, Name, Code, Time, Origin, Lateral, Height, Cant, TrackDeltaLateral, TrackDeltaHeight, TrackDeltaCant, StakeoutZHeight, GradientZHeight, LocalStationHi, LocalStationLo, DeviationTrafo, IsDeleted, Misc }

    }
}
