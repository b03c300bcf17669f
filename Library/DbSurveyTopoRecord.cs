/*
 * Materializes topo records from the survey topo-record table, either singly by id or from a
 * reader row, or in bulk for a list of topo points. It also creates that table's schema.
 */
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using System;
using System.Collections.Generic;
using System.Data.Common;


internal class DbSurveyTopoRecord : DbSurveyTopoRecordBase, SurveyTopoRecord
{
    internal DbSurveyTopoRecord(DatabaseContext databaseManager) : base(databaseManager)
    {
    }

    internal static DbSurveyTopoRecord FromDataReader(DatabaseContext databaseManager, DbDataReader dataReader)
    {
        var dbSurveyTopoRecord = new DbSurveyTopoRecord(databaseManager);
        dbSurveyTopoRecord.ReadFromReader(dataReader);

        return dbSurveyTopoRecord;
    }

    public static DbSurveyTopoRecord LoadFromDatabase(DatabaseContext databaseManager, int id)
    {
        var dbSurveyTopoRecord = new DbSurveyTopoRecord(databaseManager);
        dbSurveyTopoRecord.LoadById(id);

        return dbSurveyTopoRecord;
    }

    internal static List<SurveyTopoRecord> LoadByPoints(DatabaseContext databaseManager, List<SurveyTopoPoint> points)
    {
        var table = new TableSurveyTopoRecord();
        // Selects records whose TopoPointSurvey column holds the id of one of the given points and
        // builds each with FromDataReader. The identity lambda only upcasts the list.
        return DbMisc.Transform<DbSurveyTopoRecord, SurveyTopoRecord>(QueryByIds<SurveyTopoPoint, DbSurveyTopoRecord>(databaseManager, points, table, FromDataReader, TableCustomTopoRecord.EColumns.TopoPointSurvey),
            record => record);
    }

    public static void CreateSchema(DbCommand command)
    {
        new TableSurveyTopoRecord().CreateTable(command);
    }

    public override bool Equals(object other)
    {
        // Two records are equal when they share the runtime type and Id.
        if (other != null && GetType().Equals(other.GetType()))
            return Id == ((DbSurveyTopoRecord)other).Id;
        return false;
    }

    public bool HasEqualValues(SurveyTopoRecord other)
    {
        // Value comparison, including the linked topo point, is done by MatchesRecord in the base
        // class.
        return MatchesRecord(other);
    }
}
