/*
 * Describes a table schema whose name the caller chooses, so one column layout can back several
 * tables. The static constructor fills the name and SQL type dictionaries once for the type. The
 * SurveySetup and ReportSetup type texts read table and Id column names from
 * TableTotalstationSetup and TableReportSetup, so those classes initialize first. The overrides
 * answer each column question by lookup, and CreateTable only runs the base creation.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableMainPoint : TableBase<TableMainPoint.EColumns>
    {
        /// <summary>
        /// Assigned only in the static constructor; readonly stops later code from swapping the
        /// dictionary, though its entries can still change.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames;

        internal static readonly Dictionary<EColumns, string> ColumnTypes;

        /// <summary>
        /// The name goes straight to the base, so callers decide which table this instance
        /// describes, and GetTableName returns it through TableName.
        /// </summary>
        public TableMainPoint(string strTableName) : base(strTableName)
        { }

        /// <summary>
        /// An instance property over static data, unlike the static IdColumnName on the fixed-name
        /// tables; it returns "Id" for every instance.
        /// </summary>
        public string IdColumnName => ColumnNames[EColumns.Id];

        /// <summary>
        /// Returns the inherited TableName rather than a fixed string, because this class has no
        /// static table name.
        /// </summary>
        public override string GetTableName()
        {
            return TableName;
        }


        public override string GetColName(EColumns en)
        {
            return ColumnNames[en];
        }

        /// <summary>
        /// A member with no entry in ColumnTypes makes this throw KeyNotFoundException.
        /// </summary>
        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        /// <summary>
        /// Unlike the fixed-name tables, it adds no index and no verbose view after the base
        /// creation.
        /// </summary>
        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
        }

        static TableMainPoint()
        {
            // Insertion order here places SurveySetup and ReportSetup after the Inclined Expected
            // columns, while the enum declares them right after Target, so the two orders differ.
            ColumnNames = new Dictionary<EColumns, string>
            {
                {
                    EColumns.Id,
                    "Id"
                },
                {
                    EColumns.Name,
                    "Name"
                },
                {
                    EColumns.Code,
                    "Code"
                },
                {
                    EColumns.Time,
                    "Time"
                },
                {
                    EColumns.East,
                    "East"
                },
                {
                    EColumns.North,
                    "North"
                },
                {
                    EColumns.Elevation,
                    "Elevation"
                },
                {
                    EColumns.SD,
                    "SD"
                },
                {
                    EColumns.Hz,
                    "Hz"
                },
                {
                    EColumns.V,
                    "V"
                },
                {
                    EColumns.Target,
                    "Target"
                },
                {
                    EColumns.StationActual,
                    "StationActual"
                },
                {
                    EColumns.DeltaLateralActual,
                    "DeltaLateralActual"
                },
                {
                    EColumns.DeltaHeightActual,
                    "DeltaHeightActual"
                },
                {
                    EColumns.DeltaLateralInclinedActual,
                    "DeltaLateralInclinedActual"
                },
                {
                    EColumns.DeltaHeightInclinedActual,
                    "DeltaHeightInclinedActual"
                },
                {
                    EColumns.StationExpected,
                    "StationExpected"
                },
                {
                    EColumns.DeltaLateralExpected,
                    "DeltaLateralExpected"
                },
                {
                    EColumns.DeltaHeightExpected,
                    "DeltaHeightExpected"
                },
                {
                    EColumns.DeltaLateralInclinedExpected,
                    "DeltaLateralInclinedExpected"
                },
                {
                    EColumns.DeltaHeightInclinedExpected,
                    "DeltaHeightInclinedExpected"
                },
                {
                    EColumns.SurveySetup,
                    "SurveySetup"
                },
                {
                    EColumns.ReportSetup,
                    "ReportSetup"
                },
                {
                    EColumns.CalcDeviation,
                    "CalcDeviation"
                },
                {
                    EColumns.IsDeleted,
                    "IsDeleted"
                },
                {
                    EColumns.Misc,
                    "Misc"
                }
            };
            // Built with Add, so a repeated key throws ArgumentException, which surfaces as a
            // TypeInitializationException on first use of the class.
            Dictionary<TableMainPoint.EColumns, string> dictionary = new Dictionary<TableMainPoint.EColumns, string>();
            dictionary.Add(TableMainPoint.EColumns.Id, "INTEGER NOT NULL");
            dictionary.Add(TableMainPoint.EColumns.Name, "TEXT");
            dictionary.Add(TableMainPoint.EColumns.Code, "TEXT");
            dictionary.Add(TableMainPoint.EColumns.Time, "TEXT");
            dictionary.Add(TableMainPoint.EColumns.East, "REAL");
            dictionary.Add(TableMainPoint.EColumns.North, "REAL");
            dictionary.Add(TableMainPoint.EColumns.Elevation, "REAL");
            dictionary.Add(TableMainPoint.EColumns.SD, "REAL");
            dictionary.Add(TableMainPoint.EColumns.Hz, "REAL");
            dictionary.Add(TableMainPoint.EColumns.V, "REAL");
            dictionary.Add(TableMainPoint.EColumns.Target, "TEXT");
            dictionary.Add(TableMainPoint.EColumns.StationActual, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaLateralActual, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaHeightActual, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaLateralInclinedActual, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaHeightInclinedActual, "REAL");
            dictionary.Add(TableMainPoint.EColumns.StationExpected, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaLateralExpected, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaHeightExpected, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaLateralInclinedExpected, "REAL");
            dictionary.Add(TableMainPoint.EColumns.DeltaHeightInclinedExpected, "REAL");
            // The type text carries a FOREIGN KEY clause after a comma. It names
            // TableTotalstationSetup's table and Id column as read at static initialization, so
            // renaming either there changes this column's definition.
            dictionary.Add(TableMainPoint.EColumns.SurveySetup, "INTEGER, FOREIGN KEY (SurveySetup) REFERENCES " + TableTotalstationSetup.TableNameStatic + " (" + TableTotalstationSetup.IdColumnName + ")");
            // Same pattern against TableReportSetup; the name in parentheses must stay
            // "ReportSetup" to match the ColumnNames entry.
            dictionary.Add(TableMainPoint.EColumns.ReportSetup, "INTEGER, FOREIGN KEY (ReportSetup) REFERENCES " + TableReportSetup.TableNameStatic + " (" + TableReportSetup.IdColumnName + ")");
            dictionary.Add(TableMainPoint.EColumns.CalcDeviation, "REAL");
            // NOT NULL DEFAULT 0 means a row inserted without IsDeleted stores 0.
            dictionary.Add(TableMainPoint.EColumns.IsDeleted, "INTEGER NOT NULL DEFAULT 0");
            dictionary.Add(TableMainPoint.EColumns.Misc, "TEXT");
            ColumnTypes = dictionary;
        }

        /// <summary>
        /// Every member must appear in both dictionaries; a new member without both entries breaks
        /// GetColName and GetColType for it.
        /// </summary>
        public enum EColumns { Id, Name, Code, Time, East, North, Elevation, SD, Hz, V, Target, SurveySetup, ReportSetup, StationActual, DeltaLateralActual, DeltaHeightActual, DeltaLateralInclinedActual, DeltaHeightInclinedActual, StationExpected, DeltaLateralExpected, DeltaHeightExpected, DeltaLateralInclinedExpected, DeltaHeightInclinedExpected, CalcDeviation, IsDeleted, Misc }
    }
}
