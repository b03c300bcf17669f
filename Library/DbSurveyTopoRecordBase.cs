/*
 * Holds the shared state of a survey topo record: the table it writes to and its link to a topo
 * point. That link is kept in sync with the stored column through the Database context.
 */
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado.Tables;

internal class DbSurveyTopoRecordBase : TopoRecordEntity
{
    public override TableCustomTopoRecord Table => m_oTable;

    public SurveyTopoPoint TopoPoint
    {
        get { return surveyPoint; }
        set { SetTopoPoint(value); }
    }

    public void SetTopoPoint(SurveyTopoPoint topoPoint)
    {
        // Both sides are cast to DbSurveyTopoPoint, so a non-null point of another implementation
        // throws before any write.
        surveyPoint = Table.UpdateReferenceIfChanged((DbSurveyTopoPoint)surveyPoint, (DbSurveyTopoPoint)topoPoint, Id, TableCustomTopoRecord.EColumns.TopoPointSurvey,
            Database);
    }

    private readonly TableSurveyTopoRecord m_oTable = new TableSurveyTopoRecord();

    public DbSurveyTopoRecordBase(DatabaseContext databaseManager) : base(databaseManager)
    {
    }

    public void Init(SurveyTopoPoint point, double baseDist, AlneLor.Data.Basic.VelreRo basePoint, double topoSD, double topoHz, double topoV, double extraValue1, double extraValue2)
    {
        SetFromVelreRo(point, null, baseDist, basePoint, topoSD, topoHz, topoV, extraValue1, extraValue2);
    }

    public bool MatchesRecord(SurveyTopoRecord other)
    {
        // TopoPoint must be set, since its HasEqualValues is called. The topo comparison runs only
        // after MatchesData passes.
        return MatchesData(other) && TopoPoint.HasEqualValues(other.TopoPoint);
    }
}
