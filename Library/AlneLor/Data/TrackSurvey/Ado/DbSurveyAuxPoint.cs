/*
 * Exposes the slope distance, horizontal angle, vertical angle, setup and target of an auxiliary
 * survey point as properties. Their setters write each change to the point's table row through the
 * Table helper, keyed by Id and the DbManager connection. Getters only return cached fields and
 * never read from the database. Derived classes pick the concrete table by overriding Table.
 */
namespace AlneLor.Data.TrackSurvey.Ado
{
    using AlneLor.Data.Cylenix;
    using AlneLor.Data.TrackSurvey.Ado.Tables;

    public class DbSurveyAuxPoint : DbBasicAuxPoint
    {
        public double SD
        {
            get { return SlopeDistance; }
            // The backing field goes by ref, so the same call that stores the column can also
            // update the cached value.
            set { Table.UpdateAttribute(ref SlopeDistance, value, Id, TableAuxPoint.EColumns.SD, DbManager); }
        }

        public double Hz
        {
            get { return HorizontalAngle; }
            set { Table.UpdateAttribute(ref HorizontalAngle, value, Id, TableAuxPoint.EColumns.Hz, DbManager); }
        }

        public double V
        {
            get { return VerticalAngle; }
            set { Table.UpdateAttribute(ref VerticalAngle, value, Id, TableAuxPoint.EColumns.V, DbManager); }
        }

        public TotalstationSetup Setup
        {
            get { return m_oSurveySetup; }
            // Both values are cast to StoredTotalstationSetup, so a non-null setup of another type
            // throws. The helper's return value becomes the new cached setup.
            set { m_oSurveySetup = Table.UpdateReferenceIfChanged((StoredTotalstationSetup)m_oSurveySetup, (StoredTotalstationSetup)value, Id, TableAuxPoint.EColumns.SurveySetup, DbManager); }
        }

        public Target Target
        {
            get { return m_oTarget; }
            set { SetTarget(value); }
        }

        public void SetTarget(Target target)
        {
            // Targets are compared by database id rather than by reference. Assigning a different
            // object with the same id keeps the old instance and sends no write.
            if (DbMisc.GetObjectId(m_oTarget) == DbMisc.GetObjectId(target)) return;
            m_oTarget = target;
            Table.UpdateIdAttribute(DbManager, Id, TableAuxPoint.EColumns.Target, target);
        }

        internal DbSurveyAuxPoint(DatabaseContext databaseManager) : base(databaseManager) { }

        public void Init(AlneLor.Data.Basic.VelreRo point, string strCode, string strTime, AlneLor.Data.Basic.Observation observ, TotalstationSetup oSurveySetup, Target oTarget)
        {
            Init(point, strCode, strTime, observ, oSurveySetup, null, oTarget);
        }

        public void Init(ISurveyAuxPoint point)
        {
            CreateNewDbEntry(point, null, 0);
        }

        public bool HasEqualValues(DbSurveyAuxPoint other)
        {
            // The doubles are compared exactly, so any rounding difference makes the points
            // unequal. The base fields are checked first and short-circuit the rest.
            return base.HasEqualValues(other) && SD == other.SD && Hz == other.Hz && V == other.V &&
                   DbMisc.CompareOptionalValues(Setup, other.Setup) &&
                   DbMisc.CompareOptionalValues(Target, other.Target);
        }
    }
}
