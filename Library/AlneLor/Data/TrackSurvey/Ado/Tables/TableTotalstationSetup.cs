/*
 * Defines the total station setup table as static schema data: the enum names each column, two
 * static maps give its stored name and SQL type, and the overrides read them by key. Because the
 * maps and IdColumnName are static, the resection residual and standard-error tables build their
 * cascading foreign keys to this table without creating an instance. Each setup row refers to a
 * job and to a weather row. CreateTable makes the table, indexes IdJob and adds a verbose view.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Total station setups per job. Resection residuals and standard errors reference this table
    /// and cascade on its deletion.
    /// </summary>
    public class TableTotalstationSetup : TableBase<TableTotalstationSetup.EColumns>
    {
        /// <summary>
        /// Only a parameterless constructor exists, so this schema is always stored under
        /// TableNameStatic.
        /// </summary>
        public TableTotalstationSetup() : base(TableNameStatic)
        {
        }

        public enum EColumns
        {
            Id,
            IdJob,
            Name,
            Code,
            TimeStamp,
            /// <summary>
            /// East, North and Elevation are stored with a Value suffix, e.g.
            /// GetColName(EColumns.East) returns "EastValue"; ProjScale is likewise stored as
            /// "ProjectionScale".
            /// </summary>
            East,
            North,
            Elevation,
            Scale,
            ScaleType,
            TachyHeight,
            TotalStation,
            /// <summary>
            /// Holds the id of a TableWeather row rather than weather data; its SQL type is an INT
            /// reference to that table.
            /// </summary>
            Weather,
            StationType,
            Orientation,
            ProjScale,
            IsDeleted,
            Misc,
        }

        /// <summary>
        /// GetTableName returns this and other tables embed it in their foreign key clauses, so
        /// changing it renames the table and moves those references together.
        /// </summary>
        public static string TableNameStatic => "TotalstationSetup";
        /// <summary>
        /// Static, because TableResectionResidual and TableResectionStdErrors use it in their
        /// foreign key clauses.
        /// </summary>
        public static string IdColumnName => ColumnNames[EColumns.Id];
        /// <summary>
        /// Static readonly, so the map is built once per type and shared by every instance;
        /// IdColumnName reads it and returns "Id" for any caller.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                                                                {
                                                                        { EColumns.Id, "Id"},
                                                                        { EColumns.IdJob, "IdJob"},
                                                                        { EColumns.Name, "Name"},
                                                                        { EColumns.Code, "Code"},
                                                                        { EColumns.TimeStamp, "TimeStamp"},
                                                                        { EColumns.East, "EastValue"},
                                                                        { EColumns.North, "NorthValue"},
                                                                        { EColumns.Elevation, "ElevationValue"},
                                                                        { EColumns.Scale, "Scale"},
                                                                        { EColumns.ScaleType, "ScaleType"},
                                                                        { EColumns.TachyHeight, "TachyHeight"},
                                                                        { EColumns.TotalStation, "TotalStation"},
                                                                        { EColumns.Weather, "Weather"},
                                                                        { EColumns.StationType, "StationType"},
                                                                        { EColumns.Orientation, "Orientation"},
                                                                        { EColumns.ProjScale, "ProjectionScale"},
                                                                        { EColumns.IsDeleted, "IsDeleted"},
                                                                        { EColumns.Misc, "Misc"},
                                                                };
        /// <summary>
        /// Foreign keys to TableJob and TableWeather have no ON DELETE action. Deleting a
        /// referenced job or weather row fails while foreign keys are enforced.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                                                                {
                                                                        { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" },
                                                                        {
                                                                                EColumns.IdJob,
                                                                                $"INT REFERENCES {TableJob.TableNameStatic} ({TableJob.IdColumnName})"
                                                                        },
                                                                        { EColumns.Name, "TEXT" },
                                                                        { EColumns.Code, "TEXT" },
                                                                        { EColumns.TimeStamp, "INT" },
                                                                        { EColumns.East, "REAL" },
                                                                        { EColumns.North, "REAL" },
                                                                        { EColumns.Elevation, "REAL" },
                                                                        { EColumns.Scale, "REAL" },
                                                                        { EColumns.ScaleType, "INT" },
                                                                        { EColumns.TachyHeight, "REAL" },
                                                                        { EColumns.TotalStation, "TEXT" },
                                                                        {
                                                                                EColumns.Weather,
                                                                                $"INT REFERENCES {TableWeather.TableNameStatic} ({TableWeather.IdColumnName})"
                                                                        },
                                                                        { EColumns.StationType, "INT" },
                                                                        { EColumns.Orientation, "REAL" },
                                                                        { EColumns.ProjScale, "REAL" },
                                                                        { EColumns.IsDeleted, "INTEGER" },
                                                                        { EColumns.Misc,   "TEXT" },
                                                                };

        /// <summary>
        /// Returns the static name directly; the only constructor passes that same value to the
        /// base, so the two cannot differ.
        /// </summary>
        public override string GetTableName()
        {
            return TableNameStatic;
        }

        public override string GetColName(EColumns en)
        {
            // A missing entry would throw KeyNotFoundException; all 18 enum members have an entry
            // in both maps.
            return ColumnNames[en];
        }

        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        public override void CreateTable(DbCommand command)
        {
            // The table has to exist first, since the index on IdJob and the verbose view are both
            // created on it.
            base.CreateTable(command);
            // Setups are read per job, so IdJob is indexed.
            CreateIndex(command, EColumns.IdJob);
            CreateVerboseView(command);
        }
    }
}
