/*
 * Describes a shared schema for track element tables: one enum covers every column an element kind
 * may need, per-instance maps give each column's stored name and SQL type, and the overrides look
 * them up by key. The only constructor takes a table name, so each concrete element table is
 * created under its own name while reusing these maps. Each row must point at a starting main
 * point and may point at an ending one. CreateTable builds the table and indexes both main point
 * columns but adds no view.
 */
using System.Collections.Generic;
using System.Data.Common;

using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado.Tables
{
    /// <summary>
    /// Alteration of Height, Direction or course
    /// </summary>
    public class TableTrackElement : TableBase<TableTrackElement.EColumns>
    {
        /// <summary>
        /// Superset of the columns for horizontal, vertical and cant elements. Each subclass hides
        /// the members it does not use.
        /// </summary>
        public enum EColumns
        {
            Id,
            /// <summary>
            /// Begin and end are both stored as ids into the report main point table, with an Id
            /// prefix on the column name, e.g. "IdMainpointBegin".
            /// </summary>
            MainpointBegin,
            MainpointEnd,
            /// <summary>
            /// Stored as "IdQualityReport" but typed plain INT with no REFERENCES clause, so the
            /// database does not check it against any quality report table.
            /// </summary>
            QualityReport,
            /// <summary>
            /// Plain INT; nothing in this schema makes it unique or non-null.
            /// </summary>
            TrackelementIndex,
            Length,
            Symbol,
            Radius,
            RadiusBegin,
            CantValue,
            RampRatio,
            Slope,
            TangentLengthBegin,
            HeightBegin,
            /// <summary>
            /// ElementType and RoundingTypeBegin are stored as INT; which numbers they hold is not
            /// fixed by this schema.
            /// </summary>
            ElementType,
            RoundingTypeBegin,
            Misc
        }

        /// <summary>
        /// Every EColumns member must have an entry here and in ColumnTypes, even the hidden ones,
        /// or lookups throw.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnNames = new Dictionary<EColumns, string>
                                                             {
                                                                     { EColumns.Id, "Id"},
                                                                     { EColumns.MainpointBegin, "IdMainpointBegin"},
                                                                     { EColumns.MainpointEnd, "IdMainpointEnd"},
                                                                     { EColumns.QualityReport, "IdQualityReport"},
                                                                     { EColumns.TrackelementIndex, "TrackelementIndex"},
                                                                     { EColumns.Length, "Length"},
                                                                     { EColumns.Symbol, "Symbol"},
                                                                     { EColumns.Radius, "Radius"},
                                                                     { EColumns.RadiusBegin, "RadiusBegin"},
                                                                     { EColumns.CantValue, "CantValue"},
                                                                     { EColumns.RampRatio, "RampRatio"},
                                                                     { EColumns.Slope, "Slope"},
                                                                     { EColumns.TangentLengthBegin, "TangentLengthBegin"},
                                                                     { EColumns.HeightBegin, "HeightBegin"},
                                                                     { EColumns.ElementType, "ElementType"},
                                                                     { EColumns.RoundingTypeBegin, "RoundingTypeBegin"},
                                                                     { EColumns.Misc, "Misc"},
                                                             };
        /// <summary>
        /// MainpointBegin is NOT NULL, so inserting a row without a starting main point fails,
        /// while MainpointEnd may stay NULL. Neither reference has an ON DELETE action, so deleting
        /// a referenced main point fails while foreign keys are enforced. The remaining columns are
        /// REAL, INT or TEXT with no constraint.
        /// </summary>
        internal readonly Dictionary<EColumns, string> ColumnTypes = new Dictionary<EColumns, string>
                                                         {
                                                                 { EColumns.Id, "INTEGER PRIMARY KEY AUTOINCREMENT" },
                                                                 {
                                                                         EColumns.MainpointBegin,
                                                                         $"INT NOT NULL REFERENCES {TableReportEntryMainPoints.TableNameStatic} ({TableReportEntryMainPoints.IdColumnName})"
                                                                 },
                                                                 {
                                                                         EColumns.MainpointEnd,
                                                                         $"INT REFERENCES {TableReportEntryMainPoints.TableNameStatic} ({TableReportEntryMainPoints.IdColumnName})"
                                                                 },
                                                                 {
                                                                         EColumns.QualityReport,
                                                                         "INT"
                                                                 },
                                                                 {
                                                                         EColumns.TrackelementIndex,
                                                                         "INT"
                                                                 },
                                                                 { EColumns.Length, "REAL" },
                                                                 { EColumns.Symbol,   "TEXT" },
                                                                 { EColumns.Radius, "REAL" },
                                                                 { EColumns.RadiusBegin, "REAL" },
                                                                 { EColumns.CantValue, "REAL" },
                                                                 { EColumns.RampRatio, "REAL" },
                                                                 { EColumns.Slope, "REAL" },
                                                                 { EColumns.TangentLengthBegin, "REAL" },
                                                                 { EColumns.HeightBegin, "REAL" },
                                                                 { EColumns.ElementType, "INT" },
                                                                 { EColumns.RoundingTypeBegin, "INT" },
                                                                 { EColumns.Misc, "TEXT" },

                                                         };
        /// <summary>
        /// Only a named constructor exists, so every element table must pass its own name.
        /// GetTableName returns that name.
        /// </summary>
        public TableTrackElement(string strTableName) : base(strTableName)
        {
        }
        /// <summary>
        /// Instance property over the instance map; it returns "Id" whatever table name was given.
        /// </summary>
        public string IdColumnName => ColumnNames[EColumns.Id];
        public override string GetTableName()
        {
            // Returns exactly the string passed to the constructor; there is no default name to
            // fall back on.
            return TableName;
        }

        public override string GetColName(EColumns en)
        {
            // The dictionary indexer throws KeyNotFoundException for a value without an entry; all
            // 17 enum members have one in both maps.
            return ColumnNames[en];
        }

        public override string GetColType(EColumns en)
        {
            return ColumnTypes[en];
        }

        public override void CreateTable(DbCommand command)
        {
            // No verbose view is created here. Each subclass adds its own view after the base
            // creates the table.
            base.CreateTable(command);
            // Both endpoint columns are indexed for lookups from main points.
            CreateIndex(command, EColumns.MainpointBegin);
            // The end column is indexed as well even though it may hold NULL for rows without an
            // ending main point.
            CreateIndex(command, EColumns.MainpointEnd);
        }
    }
}
