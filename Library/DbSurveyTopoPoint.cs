/*
 * Persists topo points as auxiliary survey points in the topo-point table. Static helpers create
 * that table and load points by id, by reader row or by owning setup.
 */
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using System;
using System.Collections.Generic;
using System.Data.Common;

internal class DbSurveyTopoPoint : DbSurveyAuxPoint, SurveyTopoPoint
{
    public override TableAuxPoint Table => m_oTable;

    /// <summary>
    /// Initialized per instance before the base constructor runs, so inherited setters see the topo
    /// table.
    /// </summary>
    private readonly TableSurveyTopoPoint m_oTable = new TableSurveyTopoPoint();

    public DbSurveyTopoPoint(DatabaseContext databaseManager) : base(databaseManager)
    {
    }

    internal static DbSurveyTopoPoint LoadFromDatabase(DatabaseContext databaseManager, int id)
    {
        var dbSurveyTopoPoint = new DbSurveyTopoPoint(databaseManager);
        dbSurveyTopoPoint.InitFromDb(id);
        return dbSurveyTopoPoint;
    }

    internal static DbSurveyTopoPoint FromDataReader(DatabaseContext databaseManager, DbDataReader reader)
    {
        var dbSurveyTopoPoint = new DbSurveyTopoPoint(databaseManager);
        dbSurveyTopoPoint.LoadFromReader(reader);

        return dbSurveyTopoPoint;
    }

    internal static List<SurveyTopoPoint> LoadBySetup(DatabaseContext databaseManager,
        StoredTotalstationSetup setup)
    {
        var table = new TableSurveyTopoPoint();
        // A fresh table object is built because the static method has no instance. The select
        // filters on SurveySetup, and FromDataReader materializes each row.
        return DbMisc.Transform<DbSurveyTopoPoint, SurveyTopoPoint>(DbBasicAuxPoint.SelectEntries<DbSurveyTopoPoint>(databaseManager, setup, table,
            TableAuxPoint.EColumns.SurveySetup, FromDataReader), point => point);
    }

    public static void CreateSchema(DbCommand command)
    {
        new TableSurveyTopoPoint().CreateTable(command);
    }

    public override bool Equals(object other)
    {
        // Equality rests on row id and exact runtime type, not on the measured values, which
        // HasEqualValues compares instead.
        if (other != null && GetType().Equals(other.GetType()))
            return Id == ((DbSurveyTopoPoint) other).Id;
        return false;
    }

    public bool HasEqualValues(SurveyTopoPoint other)
    {
        // The cast to DbSurveyAuxPoint throws when other is not backed by this database layer.
        return base.HasEqualValues((DbSurveyAuxPoint) other);
    }
}
