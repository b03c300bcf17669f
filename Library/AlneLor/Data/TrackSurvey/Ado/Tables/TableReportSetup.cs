/*
 * Describes the ReportSetup table. An enum lists its columns, and two static dictionaries give
 * each column its SQL name and its SQL type. The overrides answer the base class from those two
 * maps. The type strings hold foreign keys to the quality report and job tables, so those tables'
 * names are read when the column definitions are built. CreateTable builds the table through the
 * base class, then adds two indexes and the verbose view.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableReportSetup : TableBase<TableReportSetup.EColumns>
    {
        /// <summary>
        /// Hands the fixed table name to the base class, so every instance describes the same
        /// table.
        /// </summary>
        public TableReportSetup() : base(TableNameStatic)
        {
        }
        /// <summary>
        /// Each member needs an entry in both ColumnNames and ColumnTypes. GetColName and
        /// GetColType index those dictionaries directly, so a member left out of either one throws
        /// KeyNotFoundException.
        /// </summary>
        public enum EColumns
        {
            Id,
            SetupName,
            SetupTime,
            /// <summary>
            /// Stored under the column name IdQualityreport, not under the member name.
            /// </summary>
            Qualityreport,
            Job,
            TrackName,
            TrackHash,
            Source,
            RefPointList,
            IsDeleted,
            Misc
        }

        public static string TableNameStatic => "ReportSetup";
        /// <summary>
        /// Resolves to "Id" through ColumnNames. Because it is a property, the dictionary is read
        /// when it is called, not while the statics are being set up.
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
        /// The SQL name differs from the member name only for Qualityreport and Job, which get an
        /// Id prefix as foreign-key columns; every other member keeps its own name.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                                                                    {
                                                                            { EColumns.Id, "Id"},
                                                                            { EColumns.SetupName, "SetupName"},
                                                                            { EColumns.SetupTime, "SetupTime"},
                                                                            { EColumns.Qualityreport, "IdQualityreport"},
                                                                            { EColumns.Job, "IdJob"},
                                                                            { EColumns.TrackName, "TrackName"},
                                                                            { EColumns.TrackHash, "TrackHash"},
                                                                            { EColumns.Source, "Source"},
                                                                            { EColumns.RefPointList, "RefPointList"},
                                                                            { EColumns.IsDeleted, "IsDeleted"},
                                                                            { EColumns.Misc, "Misc"},
                                                                    };
        /// <summary>
        /// Type text in SQLite syntax. When foreign keys are enforced, deleting a referenced
        /// quality report row also deletes its report setups. The Job reference has no ON DELETE
        /// clause, so it does not cascade.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                                                                {
                                                                        { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" },
                                                                        { EColumns.SetupName, "TEXT"},
                                                                        { EColumns.SetupTime, "INT" },
                                                                        {
                                                                                EColumns.Qualityreport,
                                                                                $"INT REFERENCES {TableQualityreport.TableNameStatic} ({TableQualityreport.IdColumnName}) ON DELETE CASCADE"
                                                                        },
                                                                        {
                                                                                EColumns.Job,
                                                                                $"INT REFERENCES {TableJob.TableNameStatic} ({TableJob.IdColumnName})"
                                                                        },
                                                                        { EColumns.TrackName, "TEXT" },
                                                                        { EColumns.TrackHash, "TEXT" },
                                                                        { EColumns.Source, "TEXT" },
                                                                        { EColumns.RefPointList, "TEXT" },
                                                                        { EColumns.IsDeleted, "INTEGER" },
                                                                        { EColumns.Misc, "TEXT" },
                                                                };
        /// <summary>
        /// base.CreateTable has to run first, because an index can only be created on a table that
        /// already exists. The indexes on IdQualityreport and Source speed lookups by those
        /// columns, and the verbose view is created last.
        /// </summary>
        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateIndex(command, EColumns.Qualityreport);
            CreateIndex(command, EColumns.Source);
            CreateVerboseView(command);
        }
    }
}
