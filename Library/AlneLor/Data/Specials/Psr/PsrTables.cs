namespace AlneLor.Data.Specials.Psr
{
    public abstract partial class PsrJob
    {
        /// <summary>
        /// The psrjob table (PsrJobKeys) as SqlitePsrJob reads it.
        /// </summary>
        internal static class PsrJobLogic
        {
            /// <summary>
            /// In the order CreateFromReader reads: id, name, track 1, track 2, settings, timestamp, sub id.
            /// </summary>
            public static string ColumnNames()
            {
                return string.Join(", ", PsrJobKeys.Id, PsrJobKeys.ColA, PsrJobKeys.ColB, PsrJobKeys.ColC, PsrJobKeys.ColD, PsrJobKeys.ColT, PsrJobKeys.ColE);
            }
        }
    }

    public abstract partial class PsrDataRecord
    {
        /// <summary>
        /// The psrrecord table (PsrRecordKeys); its rows belong to a psrjob row through the job id column.
        /// </summary>
        internal static class PsrDataRecordLogic
        {
            public const string TableName = PsrRecordKeys.TableName;
            public const string ForeignColumnName = PsrRecordKeys.JobId;

            /// <summary>
            /// In the order DbPsrDataRecord.FromReader reads: id, then its insert columns.
            /// </summary>
            public static string ColumnNames()
            {
                return PsrRecordKeys.Id + ", " + string.Join(", ", DbPsrDataRecord.GetColumnNames());
            }
        }
    }
}

/// <summary>
/// Column names of the psrjob table (PsrJobKeys), in the order of CreateFromReader.
/// </summary>
internal partial class SqlitePsrJob
{
    private const string TableName = PsrJobKeys.TableName;
    private const string IdColumnName = PsrJobKeys.Id;
    private const string NameColumnName = PsrJobKeys.ColA;
    private const string RefTrackId1ColumName = PsrJobKeys.ColB;
    private const string RefTrackId2ColumnName = PsrJobKeys.ColC;
    private const string SettingsColumnName = PsrJobKeys.ColD;
    private const string TimestampColumnName = PsrJobKeys.ColT;
    private const string RefTrackIdColumnName = PsrJobKeys.ColE;
}

/// <summary>
/// The psrrecord table (PsrRecordKeys) and the statement pieces the record's setters join.
/// </summary>
internal partial class DbPsrDataRecord
{
    private const string TABLE = PsrRecordKeys.TableName;
    private const string CommandInsert = "INSERT INTO ";
    private const string CommandUpdate = "UPDATE ";
    private const string CommandDeleteFrom = "DELETE FROM ";
    private const string CommandSelectLastInsertedIdentity = "SELECT last_insert_rowid() FROM ";
    private const string CommandWhereId = " WHERE " + PsrRecordKeys.Id + "=";
    private const string CommandWhereValue = "=";
    private const string CommandUpdateName = " SET " + PsrRecordKeys.ColN + "=@recordName";
    private const string CommandUpdateChainage = " SET " + PsrRecordKeys.ColC;
    private const string CommandUpdateGlobalChainage = " SET " + PsrRecordKeys.ColGc;
    private const string CommandUpdateDeltaHeight = " SET " + PsrRecordKeys.ColDh;
    private const string CommandUpdateDeltaLateral = " SET " + PsrRecordKeys.ColDl;
    private const string CommandUpdateDeltaCant = " SET " + PsrRecordKeys.ColDc;
    private const string CommandUpdateGauge = " SET " + PsrRecordKeys.ColG;
    private const string CommandUpdatePointType = " SET " + PsrRecordKeys.ColPt;

    /// <summary>
    /// The insert order: job id, name, chainage, global chainage, delta height, delta lateral,
    /// delta cant, gauge, point type, flags.
    /// </summary>
    public static string[] GetColumnNames()
    {
        return new[] { PsrRecordKeys.JobId, PsrRecordKeys.ColN, PsrRecordKeys.ColC, PsrRecordKeys.ColGc, PsrRecordKeys.ColDh, PsrRecordKeys.ColDl,
            PsrRecordKeys.ColDc, PsrRecordKeys.ColG, PsrRecordKeys.ColPt, PsrRecordKeys.ColP };
    }
}
