/*
 * Describes the schema of the resection residual table: the enum names each column, two
 * per-instance maps give its stored name and SQL type, and the overrides look both up by key.
 * Either constructor passes a table name to the base, and GetTableName returns whatever name was
 * passed, so one schema can back several tables. CreateTable builds the table through the base,
 * then an index on the setup column, then a verbose view. Each row points at a total station setup
 * through IdSetup and is removed by cascade when that setup row is deleted.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Residuals of a resection, one row per target and setup. Rows are removed together with their
    /// total station setup.
    /// </summary>
    public class TableResectionResidual : TableBase<TableResectionResidual.EColumns>
    {
        /// <summary>
        /// SD is declared before Hz and V, while ColumnNames lists it after them; each lookup still
        /// resolves by key, e.g. GetColName(EColumns.SD) gives "SD".
        /// </summary>
        public enum EColumns
        {
            Id,
            Setup,
            Name,
            East,
            North,
            Elevation,
            SD,
            Hz,
            V,
            /// <summary>
            /// Stored under the shorter column name "Dim", typed INT.
            /// </summary>
            Dimension,
            IsDeleted,
            Misc
        }

        /// <summary>
        /// These maps are instance fields, unlike in TableReportSetup and TableTotalstationSetup.
        /// The table name can also vary per instance through the string constructor.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                                                             {
                                                                     { EColumns.Id, "Id"},
                                                                     { EColumns.Setup, "IdSetup"},
                                                                     { EColumns.Name, "Name"},
                                                                     { EColumns.East, "East"},
                                                                     { EColumns.North, "North"},
                                                                     { EColumns.Elevation, "Elevation"},
                                                                     { EColumns.Hz, "Hz"},
                                                                     { EColumns.V, "V"},
                                                                     { EColumns.SD, "SD"},
                                                                     { EColumns.Dimension, "Dim"},
                                                                     { EColumns.IsDeleted, "IsDeleted"},
                                                                     { EColumns.Misc, "Misc"},
                                                             };
        /// <summary>
        /// IdSetup carries ON DELETE CASCADE, so deleting a total station setup also deletes its
        /// residual rows while the database enforces foreign keys. The clause text is built from
        /// TableTotalstationSetup's static name and id column when this field is initialized. The
        /// coordinates and observations are REAL, Dimension and IsDeleted are INT, and Misc is free
        /// TEXT.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                                                         {
                                                                 { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" },
                                                                 {
                                                                         EColumns.Setup,
                                                                         $"INT REFERENCES {TableTotalstationSetup.TableNameStatic} ({TableTotalstationSetup.IdColumnName}) ON DELETE CASCADE"
                                                                 },
                                                                 { EColumns.Name, "TEXT" },
                                                                 { EColumns.East, "REAL" },
                                                                 { EColumns.North, "REAL" },
                                                                 { EColumns.Elevation, "REAL" },
                                                                 { EColumns.Hz, "REAL" },
                                                                 { EColumns.V, "REAL" },
                                                                 { EColumns.SD, "REAL" },
                                                                 { EColumns.Dimension, "INT" },
                                                                 { EColumns.IsDeleted, "INT" },
                                                                 { EColumns.Misc, "TEXT" },
                                                         };

        /// <summary>
        /// Allows the same schema under another table name. GetTableName then returns that name,
        /// not TableNameStatic.
        /// </summary>
        public TableResectionResidual(string strTableName) : base(strTableName)
        {
        }

        /// <summary>
        /// C# runs instance field initializers before the base constructor, so both maps are
        /// already filled when base(TableNameStatic) executes, under either constructor.
        /// </summary>
        public TableResectionResidual() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "ResectionResidual";

        /// <summary>
        /// Instance property, because ColumnNames is an instance field here.
        /// </summary>
        public string IdColumnName => ColumnNames[EColumns.Id];

        public override string GetTableName()
        {
            // Returns the name held by the base, which is the string either constructor passed in;
            // with the parameterless one it is "ResectionResidual".
            return TableName;
        }

        public override string GetColName(EColumns en)
        {
            // The dictionary indexer throws KeyNotFoundException for an enum value without an
            // entry; e.g. EColumns.Dimension yields "Dim".
            return ColumnNames[en];
        }

        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        public override void CreateTable(DbCommand command)
        {
            // The base creates the table first, because the index and the view are both built on
            // it.
            base.CreateTable(command);
            // Residuals are read per setup, so IdSetup is indexed.
            CreateIndex(command, EColumns.Setup);
            CreateVerboseView(command);
        }
    }
}
