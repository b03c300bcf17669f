/*
 * Describes the tblJob table through two static dictionaries keyed by the nested EColumns enum:
 * one gives each column's name and the other its SQL type text. The overrides answer each
 * per-column question by looking it up there. CreateTable runs the base creation and then
 * CreateVerboseView on the same command.
 */
using System.Collections.Generic;
using System.Data.Common;

using static AlneLor.Data.TrackSurvey.Ado.Tables.TableJob;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableJob : TableBase<EColumns>
    {
        public TableJob() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "tblJob";

        /// <summary>
        /// Static and read through ColumnNames, so it yields "Id" and follows any rename of that
        /// entry.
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

        public override void CreateTable(DbCommand command)
        {
            base.CreateTable(command);
            CreateVerboseView(command);
        }

        internal static readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
        {
            {EColumns.Id, "Id"},
            {EColumns.Name, "Name"},
            {EColumns.TimeStamp, "TimeStamp"},
            {EColumns.IdAlignment, "IdAlignment"},
            {EColumns.Version, "Version"},
            {EColumns.TrackFile, "TrackFile"},
            {EColumns.TrackHash, "TrackHash"},
            {EColumns.RefPointList, "RefPointList"},
            {EColumns.Misc, "Misc"},
        };

        /// <summary>
        /// Every EColumns member needs an entry here and in ColumnNames, or the lookups throw
        /// KeyNotFoundException.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>{

            {EColumns.Id, "INTEGER NOT NULL"},
            {EColumns.Name, "TEXT"},
            {EColumns.TimeStamp, "TEXT"},
            {EColumns.IdAlignment, "INTEGER"},
            {EColumns.Version, "TEXT"},
            {EColumns.TrackFile, "TEXT"},
            {EColumns.TrackHash, "TEXT"},
            {EColumns.RefPointList, "INTEGER"},
            {EColumns.Misc, "TEXT"},
        };

        public enum EColumns { Id, Name, TimeStamp, IdAlignment, Version, TrackFile, TrackHash, RefPointList, Misc }
    }
}
