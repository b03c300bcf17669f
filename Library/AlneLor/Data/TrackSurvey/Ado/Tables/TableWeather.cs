using System.Collections.Generic;
using System.Data.Common;



using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Holds details of a Weather
    /// </summary>
    public class TableWeather : TableBase<TableWeather.EColumns>
    {
        /// <summary>
        /// Enumerates table columns
        /// </summary>
        public enum EColumns { Id, Pressure, Temperature, Refraction, PPM, ApplyEarth, ApplyRefract, ApplyPPM, Misc };

        /// <summary>
        /// The table name passed to the base is the class name, so renaming this class renames the
        /// SQLite table and breaks existing databases.
        /// </summary>
        public TableWeather() : base(TableNameStatic)
        { }

        // Static

        /// <summary>
        ///  The SQL Lite table name
        /// </summary>
        static public string TableNameStatic { get { return nameof(TableWeather); } }
        /// <summary>
        /// Name of the identifier column
        /// </summary>
        static public string IdColumnName { get { return ColumnNames[EColumns.Id]; } }

        // Overrides --------------------------------------------------------

        /// <summary>
        /// Gets the table's name
        /// </summary>
        /// <returns></returns>
        public override string GetTableName()
        {
            // Returns the same name as TableNameStatic, so static and instance lookups agree.
            return TableNameStatic;
        }

        /// <summary>
        /// Gets the column name
        /// </summary>
        /// <param name="en">Enumeration</param>
        /// <returns></returns>
        public override string GetColName(EColumns en)
        {
            // Throws KeyNotFoundException if a new EColumns member has no entry in ColumnNames.
            return ColumnNames[en];
        }
        /// <summary>
        /// Gets the column's storage type
        /// </summary>
        /// <param name="en">Enumeration</param>
        /// <returns></returns>
        public override string GetColType(EColumns en)
        {
            // Every EColumns member needs an entry in ColumnTypes as well, or this lookup throws.
            return ColumnTypes[en];
        }

        /// <summary>
        /// Creates the table
        /// </summary>
        /// <param name="command"></param>
        public override void CreateTable(DbCommand command)
        {
            // The base creates the table first, because the verbose view is built over it and
            // cannot exist before it.
            base.CreateTable(command);
            CreateVerboseView(command);
        }

        // Operation -----------------------------------------------

        /// <summary>
        /// Dictionary of column names
        /// </summary>
        static internal readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                {
                    { EColumns.Id, "Id" }, { EColumns.Pressure, "Pressure" }, { EColumns.Temperature, "Temperature" },
                    { EColumns.Refraction, "Refraction" }, { EColumns.PPM, "PPM" },
                    { EColumns.ApplyEarth, "ApplyEarth" }, { EColumns.ApplyRefract, "ApplyRefract" }, { EColumns.ApplyPPM, "ApplyPPM" },
                    { EColumns.Misc, "Misc" },
                };
        /// <summary>
        /// Dictionary of column types
        /// </summary>
        static internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                {
                    { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" }, { EColumns.Pressure, "REAL" }, { EColumns.Temperature, "REAL" },
                    { EColumns.Refraction, "REAL" }, { EColumns.PPM, "REAL" },
                    { EColumns.ApplyEarth, "INTEGER" }, { EColumns.ApplyRefract, "INTEGER" }, { EColumns.ApplyPPM, "INTEGER" },
                    { EColumns.Misc, "TEXT" },
                };
    }
}
