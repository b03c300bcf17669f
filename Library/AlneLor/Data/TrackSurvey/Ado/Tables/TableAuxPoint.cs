/*
 * Describes the SQLite schemas of the aux point, topo record and control point result tables as a
 * column name and a type text for each member of an EColumns enum. Each schema class overrides
 * GetColName and GetColType of TableBase and answers them by looking up the enum value.
 * TableAuxPoint and TableCustomTopoRecord take their table name from the constructor, so each
 * Analysis subclass reuses one schema under its own fixed name. TableControlpointResult has a
 * single fixed name. Foreign key texts name the other tables through their static TableNameStatic
 * properties.
 */
using System.Collections.Generic;
using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Schema of the aux point tables (control and topo points): the main point columns without
    /// the stakeout values; the table name comes from the constructor.
    /// </summary>
    public class TableAuxPoint : TableBase<TableAuxPoint.EColumns>
    {
        /// <summary>
        /// Every EColumns member needs an entry here and in ColumnTypes. GetColName and GetColType
        /// index these dictionaries directly, so a member without an entry throws
        /// KeyNotFoundException at lookup.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            { EColumns.Id, "Id" }, { EColumns.Name, "Name" }, { EColumns.Code, "Code" }, { EColumns.Time, "Time" },
            { EColumns.East, "East" }, { EColumns.North, "North" }, { EColumns.Elevation, "Elevation" },
            { EColumns.SD, "SD" }, { EColumns.Hz, "Hz" }, { EColumns.V, "V" }, { EColumns.Target, "Target" },
            { EColumns.SurveySetup, "SurveySetup" }, { EColumns.ReportSetup, "ReportSetup" },
            { EColumns.CalcDeviation, "CalcDeviation" }, { EColumns.IsDeleted, "IsDeleted" }, { EColumns.Misc, "Misc" }
        };

        /// <summary>
        /// After their INTEGER type, SurveySetup and ReportSetup carry a FOREIGN KEY clause that
        /// references the id column of the total station setup table and of the report setup table.
        /// IsDeleted cannot be null and defaults to 0.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
        {
            { EColumns.Id, "INTEGER NOT NULL" }, { EColumns.Name, "TEXT" }, { EColumns.Code, "TEXT" }, { EColumns.Time, "TEXT" },
            { EColumns.East, "REAL" }, { EColumns.North, "REAL" }, { EColumns.Elevation, "REAL" },
            { EColumns.SD, "REAL" }, { EColumns.Hz, "REAL" }, { EColumns.V, "REAL" }, { EColumns.Target, "TEXT" },
            { EColumns.SurveySetup, "INTEGER, FOREIGN KEY (SurveySetup) REFERENCES " + TableTotalstationSetup.TableNameStatic + " (" + TableTotalstationSetup.IdColumnName + ")" },
            { EColumns.ReportSetup, "INTEGER, FOREIGN KEY (ReportSetup) REFERENCES " + TableReportSetup.TableNameStatic + " (" + TableReportSetup.IdColumnName + ")" },
            { EColumns.CalcDeviation, "REAL" }, { EColumns.IsDeleted, "INTEGER NOT NULL DEFAULT 0" }, { EColumns.Misc, "TEXT" }
        };

        /// <summary>
        /// Any table name is accepted. TableAnalysisTopoPoint passes its fixed AnalysisTopoPoint
        /// name here.
        /// </summary>
        public TableAuxPoint(string strTableName) : base(strTableName)
        { }

        public override string GetTableName()
        {
            return TableName;
        }

        /// <summary>
        /// Looks the enum value up in ColumnNames; for example, EColumns.SD gives "SD".
        /// </summary>
        public override string GetColName(EColumns en)
        {
            return ColumnNames[en];
        }

        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        /// <summary>
        /// The dictionaries are keyed by enum value, not by position, so reordering the members
        /// changes no name or type. A new member still needs entries in both dictionaries.
        /// </summary>
        public enum EColumns { Id, Name, Code, Time, East, North, Elevation, SD, Hz, V, Target, SurveySetup, ReportSetup, CalcDeviation, IsDeleted, Misc }
    }

    /// <summary>
    /// Topo points of a quality report.
    /// </summary>
    public class TableAnalysisTopoPoint : TableAuxPoint
    {
        /// <summary>
        /// Binds the aux point schema to a fixed table name, so other schemas can reference it
        /// through TableNameStatic, as the TopoPointAnalysis column of TableCustomTopoRecord does.
        /// </summary>
        public TableAnalysisTopoPoint() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "AnalysisTopoPoint";
    }

    /// <summary>
    /// Stakeout points of a quality report.
    /// </summary>
    public class TableAnalysisStakeoutPoint : TableMainPoint
    {
        /// <summary>
        /// Gives the TableMainPoint schema the fixed AnalysisStakeoutPoint name.
        /// </summary>
        public TableAnalysisStakeoutPoint() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "AnalysisStakeoutPoint";
    }

    /// <summary>
    /// Schema of the topo record tables: the values of one topo point against the track, linked to
    /// its survey point and its analysis point; the table name comes from the constructor.
    /// </summary>
    public class TableCustomTopoRecord : TableBase<TableCustomTopoRecord.EColumns>
    {
        /// <summary>
        /// The same rule as in TableAuxPoint holds here: all 13 EColumns members need an entry in
        /// this dictionary and in ColumnTypes, or the lookup throws.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            { EColumns.Id, "Id" }, { EColumns.TopoPointSurvey, "TopoPointSurvey" }, { EColumns.TopoPointAnalysis, "TopoPointAnalysis" },
            { EColumns.Chainage, "Chainage" }, { EColumns.East, "East" }, { EColumns.North, "North" }, { EColumns.Elevation, "Elevation" },
            { EColumns.LateralHoriz, "LateralHoriz" }, { EColumns.HeightHoriz, "HeightHoriz" },
            { EColumns.LateralCanted, "LateralCanted" }, { EColumns.HeightCanted, "HeightCanted" },
            { EColumns.SignedCant, "SignedCant" }, { EColumns.Misc, "Misc" }
        };

        /// <summary>
        /// TopoPointSurvey and TopoPointAnalysis reference the Id of the survey topo point table
        /// and of the analysis topo point table, so one record links to at most one row of each.
        /// Misc is INTEGER here, while TableAuxPoint stores it as TEXT.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
        {
            { EColumns.Id, "INTEGER NOT NULL" },
            { EColumns.TopoPointSurvey, "INTEGER REFERENCES " + TableSurveyTopoPoint.TableNameStatic + " (Id)" },
            { EColumns.TopoPointAnalysis, "INTEGER REFERENCES " + TableAnalysisTopoPoint.TableNameStatic + " (Id)" },
            { EColumns.Chainage, "REAL" }, { EColumns.East, "REAL" }, { EColumns.North, "REAL" }, { EColumns.Elevation, "REAL" },
            { EColumns.LateralHoriz, "REAL" }, { EColumns.HeightHoriz, "REAL" },
            { EColumns.LateralCanted, "REAL" }, { EColumns.HeightCanted, "REAL" },
            { EColumns.SignedCant, "REAL" }, { EColumns.Misc, "INTEGER" }
        };

        public TableCustomTopoRecord(string strTableName) : base(strTableName)
        { }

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

        public enum EColumns { Id, TopoPointSurvey, TopoPointAnalysis, Chainage, East, North, Elevation, LateralHoriz, HeightHoriz, LateralCanted, HeightCanted, SignedCant, Misc }
    }

    /// <summary>
    /// Topo records of a quality report.
    /// </summary>
    public class TableAnalysisTopoRecord : TableCustomTopoRecord
    {
        /// <summary>
        /// Reuses the topo record schema under the fixed AnalysisTopoRecord name.
        /// </summary>
        public TableAnalysisTopoRecord() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "AnalysisTopoRecord";
    }

    /// <summary>
    /// Schema of the control point results: the grid, observation and track deltas of one
    /// surveyed control point.
    /// </summary>
    public class TableControlpointResult : TableBase<TableControlpointResult.EColumns>
    {
        /// <summary>
        /// There is no ColumnTypes dictionary here, because GetColType derives the types with a
        /// switch instead.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            { EColumns.Id, "Id" }, { EColumns.Controlpoint, "Controlpoint" },
            { EColumns.DeltaEast, "DeltaEast" }, { EColumns.DeltaNorth, "DeltaNorth" }, { EColumns.DeltaElevation, "DeltaElevation" },
            { EColumns.DeltaHz, "DeltaHz" }, { EColumns.DeltaV, "DeltaV" }, { EColumns.DeltaSD, "DeltaSD" },
            { EColumns.DeltaAngle, "DeltaAngle" }, { EColumns.DeltaLateral, "DeltaLateral" }, { EColumns.DeltaDistance, "DeltaDistance" },
            { EColumns.Misc, "Misc" }
        };

        /// <summary>
        /// Unlike the two schemas above, this table name is fixed, and no constructor accepts
        /// another one.
        /// </summary>
        public TableControlpointResult() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "ControlpointResult";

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
            // Only three columns get their own case. The nine Delta columns fall through to the
            // default, so DeltaLateral, for example, is REAL. A new column that is not REAL needs
            // its own case here.
            switch (en)
            {
                case EColumns.Id: return "INTEGER NOT NULL";
                // ON DELETE CASCADE removes a result row when its surveyed control point is
                // deleted, provided SQLite has foreign key enforcement switched on.
                case EColumns.Controlpoint: return "INTEGER REFERENCES " + TableSurveyControlPoint.TableNameStatic + " (Id) ON DELETE CASCADE";
                case EColumns.Misc: return "INTEGER";
                default: return "REAL";
            }
        }

        public enum EColumns { Id, Controlpoint, DeltaEast, DeltaNorth, DeltaElevation, DeltaHz, DeltaV, DeltaSD, DeltaAngle, DeltaLateral, DeltaDistance, Misc }
    }
}
