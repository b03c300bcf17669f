// TEMPORARY, not project code: placeholders so that DataFactory, its SQLite provider and the
// DatabaseContext (alnelor-db) compile. Nothing here does any work: every member throws. What is left
// stands for classes the code base does not hold: DbResultLine (needed by DbResultData and so
// DbRecordData).
using System;
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixRec;

static class PendingCylenix
{
    public static Exception Error()
    {
        return new NotSupportedException("pending: alnelor-cylenix (issue 18)");
    }
}

class DbRecordData : CylenixRecData
{
    public DbRecordData(bool createTables, bool onlyExistTables, DatabaseContext dbAccess) { throw PendingCylenix.Error(); }
    public override CylenixRecMeasureData MeasureData { get { throw PendingCylenix.Error(); } }
    public override CylenixRecResultData ResultData { get { throw PendingCylenix.Error(); } }
    public override Station GetStation(object stationID) { throw PendingCylenix.Error(); }
    public override Job GetJob(Station station) { throw PendingCylenix.Error(); }
}
