/*
 * Binds a main survey point to the stakeout table and adds static entry points that create that
 * table, load one point by id, build one from a reader row and load every stakeout point of a
 * setup. Because Table returns a per-instance TableSurveyStakeoutPoint, all inherited setters
 * write to the stakeout table. Equality is identity by row id within this exact type.
 */
namespace AlneLor.Data.TrackSurvey.Ado
{
    using AlneLor.Data.TrackSurvey.Ado.Tables;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;

    public class DbSurveyStakeoutPoint : DbSurveyMainPoint, SurveyStakeoutPoint
    {
        public override TableMainPoint Table => m_oTable;

        /// <summary>
        /// Field initializers run before the base constructor, so Table is already set if the base
        /// constructor uses it.
        /// </summary>
        private readonly TableSurveyStakeoutPoint m_oTable = new TableSurveyStakeoutPoint();

        internal DbSurveyStakeoutPoint(DatabaseContext databaseManager) : base(databaseManager)
        {
        }

        internal static DbSurveyStakeoutPoint LoadFromDatabase(DatabaseContext databaseManager, int id)
        {
            DbSurveyStakeoutPoint stakeoutPoint = new DbSurveyStakeoutPoint(databaseManager);
            stakeoutPoint.InitFromDb(id);
            return stakeoutPoint;
        }

        internal static DbSurveyStakeoutPoint FromDataReader(DatabaseContext databaseManager, DbDataReader reader)
        {
            DbSurveyStakeoutPoint stakeoutPoint = new DbSurveyStakeoutPoint(databaseManager);
            stakeoutPoint.LoadFromReader(reader);

            return stakeoutPoint;
        }

        internal static List<SurveyStakeoutPoint> LoadBySetup(DatabaseContext databaseManager, StoredTotalstationSetup setup)
        {
            TableSurveyStakeoutPoint table = new TableSurveyStakeoutPoint();
            // The static method cannot use an instance table, so it builds its own. FromDataReader
            // turns each row into a point, and the identity lambda upcasts the list to the
            // interface type.
            return DbMisc.Transform<DbSurveyStakeoutPoint, SurveyStakeoutPoint>(DbBasicMainPoint.SelectList<DbSurveyStakeoutPoint>(databaseManager, setup, table, TableMainPoint.EColumns.SurveySetup, FromDataReader), point => point);
        }

        public static void CreateTable(DbCommand command)
        {
            new TableSurveyStakeoutPoint().CreateTable(command);
        }

        public override bool Equals(object other)
        {
            if (other != null && GetType().Equals(other.GetType()))
                return Id == ((DbSurveyStakeoutPoint)other).Id;
            return false;
        }

        public bool HasEqualValues(SurveyStakeoutPoint other)
        {
            // Casting to DbSurveyMainPoint throws for interface implementations that are not
            // database-backed.
            return base.HasEqualValues((DbSurveyMainPoint)other);
        }
    }
}
