/*
 * Stores control points as auxiliary survey points in the control-point table. Static helpers
 * create the table, load one point by id, read one from the current reader row and list all points
 * that reference a given setup. Inherited property setters persist through the overridden Table.
 */
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using System;
using System.Collections.Generic;
using System.Data.Common;

internal class DbSurveyControlPoint : DbSurveyAuxPoint, SurveyControlPoint
{
    public override TableAuxPoint Table => m_oTable;

    private readonly TableSurveyControlPoint m_oTable = new TableSurveyControlPoint();

    public DbSurveyControlPoint(DatabaseContext databaseManager) : base(databaseManager)
    {
    }

    internal static DbSurveyControlPoint LoadFromDatabase(DatabaseContext databaseManager, int id)
    {
        var dbSurveyControlPoint = new DbSurveyControlPoint(databaseManager);
        dbSurveyControlPoint.InitFromDb(id);

        return dbSurveyControlPoint;
    }

    internal static DbSurveyControlPoint FromDataReader(DatabaseContext databaseManager, DbDataReader reader)
    {
        var dbSurveyControlPoint = new DbSurveyControlPoint(databaseManager);
        dbSurveyControlPoint.LoadFromReader(reader);

        return dbSurveyControlPoint;
    }

    internal static List<SurveyControlPoint> LoadBySetup(DatabaseContext databaseManager,
        StoredTotalstationSetup setup)
    {
        var table = new TableSurveyControlPoint();
        // Rows are selected where the SurveySetup column matches the given setup. Each row becomes
        // a DbSurveyControlPoint via FromDataReader, and the identity lambda returns them as the
        // interface type.
        return DbMisc.Transform<DbSurveyControlPoint, SurveyControlPoint>(DbBasicAuxPoint.SelectEntries<DbSurveyControlPoint>(databaseManager, setup, table,
                TableAuxPoint.EColumns.SurveySetup, FromDataReader), point => point);
    }

    public static void CreateSchema(DbCommand command)
    {
        new TableSurveyControlPoint().CreateTable(command);
    }

    public override bool Equals(object other)
    {
        // Only instances of exactly this runtime type with the same Id are equal, so derived or
        // other point types never are.
        if (!ReferenceEquals(other, null) && GetType().Equals(other.GetType()))
            return Id == ((DbSurveyControlPoint) other).Id;
        return false;
    }

    public bool HasEqualValues(SurveyControlPoint other)
    {
        // The cast requires other to be a DbSurveyAuxPoint; other implementations of the interface
        // throw here.
        return base.HasEqualValues((DbSurveyAuxPoint) other);
    }
}
