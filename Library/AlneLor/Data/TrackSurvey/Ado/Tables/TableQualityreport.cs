/*
 * Describes the fixed tblQualityreport table through static name and SQL type dictionaries keyed
 * by the nested EColumns enum. The overrides look each column up. CreateTable runs the base
 * creation and then CreateVerboseView on the same command. The static TableNameStatic and
 * IdColumnName feed the foreign key text in TableReportSetting.
 */
using System.Collections.Generic;
using System.Data.Common;

using static AlneLor.Data.TrackSurvey.Ado.Tables.TableQualityreport;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    public class TableQualityreport : TableBase<EColumns>
    {
        public TableQualityreport() : base(TableNameStatic)
        { }

        public static string TableNameStatic => "tblQualityreport";

        /// <summary>
        /// Reads ColumnNames, so it returns "Id". TableReportSetting reads it during its own static
        /// initialization, which makes this class's static fields initialize first.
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

        /// <summary>
        /// Throws KeyNotFoundException for a member with no ColumnTypes entry.
        /// </summary>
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
            {EColumns.Title, "Title"},
            {EColumns.Project, "Project"},
            {EColumns.Strecke, "Strecke"},
            {EColumns.Abschnitt, "Abschnitt"},
            {EColumns.Bezug, "Bezug"},
            {EColumns.Grundlage, "Grundlage"},
            {EColumns.Trasse, "Trasse"},
            {EColumns.Gradient, "Gradient"},
            {EColumns.DateMeasurement, "DateMeasurement"},
            {EColumns.DateReport, "DateReport"},
            {EColumns.Track, "Track"},
            {EColumns.ChainageBeginL, "ChainageBeginL"},
            {EColumns.ChainageBeginR, "ChainageBeginR"},
            {EColumns.ChainageEndL, "ChainageEndL"},
            {EColumns.ChainageEndR, "ChainageEndR"},
            {EColumns.Misc, "Misc"}
        };

        /// <summary>
        /// Dates are stored as TEXT, Track as INTEGER and the four Chainage columns as REAL; Id is
        /// the only column declared NOT NULL.
        /// </summary>
        internal static readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>{
                    {EColumns.Id, "INTEGER NOT NULL" },
                    {EColumns.Name, "TEXT"},
                    {EColumns.Title, "TEXT"},
                    {EColumns.Project, "TEXT"},
                    {EColumns.Strecke, "TEXT"},
                    {EColumns.Abschnitt, "TEXT"},
                    {EColumns.Bezug, "TEXT"},
                    {EColumns.Grundlage, "TEXT"},
                    {EColumns.Trasse, "TEXT"},
                    {EColumns.Gradient, "TEXT"},
                    {EColumns.DateMeasurement, "TEXT"},
                    {EColumns.DateReport, "TEXT"},
                    {EColumns.Track, "INTEGER"},
                    {EColumns.ChainageBeginL, "REAL"},
                    {EColumns.ChainageBeginR, "REAL"},
                    {EColumns.ChainageEndL, "REAL"},
                    {EColumns.ChainageEndR, "REAL"},
                    {EColumns.Misc, "TEXT"},
        };

        /// <summary>
        /// Members and dictionary entries line up one to one, so a new member needs both entries
        /// before any lookup for it.
        /// </summary>
        public enum EColumns { Id, Name, Title, Project, Strecke, Abschnitt, Bezug, Grundlage, Trasse, Gradient, DateMeasurement, DateReport, Track, ChainageBeginL, ChainageBeginR, ChainageEndL, ChainageEndR, Misc }
    }
}
