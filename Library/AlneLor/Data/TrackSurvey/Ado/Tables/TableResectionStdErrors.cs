/*
 * Defines the schema of the resection standard-error table: the enum lists six columns,
 * per-instance maps give each one's stored name and SQL type, and the overrides look them up by
 * key. Each row refers to a total station setup and is removed with it by cascade. Either
 * constructor sets the table name that GetTableName returns, and CreateTable makes the table, an
 * index on IdSetup and a verbose view, in that order.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Standard errors of a resection per setup. The enum names East, North and Elevation are
    /// stored as Sigma-prefixed columns.
    /// </summary>
    public class TableResectionStdErrors : TableBase<TableResectionStdErrors.EColumns>
    {
        public enum EColumns
        {
            Id,
            Setup,
            /// <summary>
            /// These three hold the sigma values; GetColName(EColumns.North), for instance, returns
            /// "SigmaNorth", not "North".
            /// </summary>
            East,
            North,
            Elevation,
            Misc
        }

        /// <summary>
        /// Every EColumns member must have an entry here and in ColumnTypes, or lookups throw.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                                                             {
                                                                     { EColumns.Id, "Id"},
                                                                     { EColumns.Setup, "IdSetup"},
                                                                     { EColumns.East, "SigmaEast"},
                                                                     { EColumns.North, "SigmaNorth"},
                                                                     { EColumns.Elevation, "SigmaElevation"},
                                                                     { EColumns.Misc, "Misc"},
                                                             };
        /// <summary>
        /// Setup references TableTotalstationSetup with ON DELETE CASCADE, so the standard errors
        /// go with their setup while foreign keys are enforced. The three sigma columns are REAL
        /// and Misc is TEXT.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                                                         {
                                                                 { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" },
                                                                 {
                                                                         EColumns.Setup,
                                                                         $"INT REFERENCES {TableTotalstationSetup.TableNameStatic} ({TableTotalstationSetup.IdColumnName}) ON DELETE CASCADE"
                                                                 },
                                                                 { EColumns.East, "REAL" },
                                                                 { EColumns.North, "REAL" },
                                                                 { EColumns.Elevation, "REAL" },
                                                                 { EColumns.Misc, "TEXT" },
                                                         };

        /// <summary>
        /// Allows the same schema under another table name, which GetTableName returns.
        /// </summary>
        public TableResectionStdErrors(string strTableName) : base(strTableName)
        {
        }

        public TableResectionStdErrors() : base(TableNameStatic)
        {
        }

        public static string TableNameStatic => "ResectionStdErrors";

        /// <summary>
        /// Instance property over the instance map, so unlike TableTotalstationSetup.IdColumnName
        /// it cannot be read without first creating a table object.
        /// </summary>
        public string IdColumnName => ColumnNames[EColumns.Id];

        public override string GetTableName()
        {
            // Returns the name given to the constructor; the parameterless one gives
            // "ResectionStdErrors".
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

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            // Lookups of a setup's standard errors, including the child-row search a cascade
            // delete performs, can use this index on IdSetup.
            CreateIndex(command, EColumns.Setup);
            CreateVerboseView(command);
        }
    }
}
