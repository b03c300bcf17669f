/*
 * Gives a main survey point its measured slope distance and two angles, plus its setup and target
 * references. Each setter persists the change to the point's row through Table and DbManager,
 * while getters return cached fields.
 */
namespace AlneLor.Data.TrackSurvey.Ado
{
    using AlneLor.Data.Cylenix;
    using AlneLor.Data.TrackSurvey.Ado.Tables;

    public class DbSurveyMainPoint : DbBasicMainPoint
    {
        public double SD
        {
            get { return m_dSD; }
            set { Table.UpdateAttribute(ref m_dSD, value, Id, TableMainPoint.EColumns.SD, DbManager); }
        }

        public double Hz
        {
            get { return m_dHz; }
            set { Table.UpdateAttribute(ref m_dHz, value, Id, TableMainPoint.EColumns.Hz, DbManager); }
        }

        public double V
        {
            get { return m_dV; }
            set { Table.UpdateAttribute(ref m_dV, value, Id, TableMainPoint.EColumns.V, DbManager); }
        }

        public TotalstationSetup Setup
        {
            get { return m_oSurveySetup; }
            // A non-null setup that is not a StoredTotalstationSetup makes the cast throw.
            set { m_oSurveySetup = Table.UpdateReferenceIfChanged((StoredTotalstationSetup)m_oSurveySetup, (StoredTotalstationSetup)value, Id, TableMainPoint.EColumns.SurveySetup, DbManager); }
        }

        public Target Target
        {
            get { return m_oTarget; }
            set { SetTarget(value); }
        }

        private void SetTarget(Target target)
        {
            // Matching ids end the call early, so no update is sent and the existing target object
            // stays in place.
            if (DbMisc.GetObjectId(m_oTarget) == DbMisc.GetObjectId(target)) return;
            m_oTarget = target;
            Table.UpdateIdAttribute(DbManager, Id, TableMainPoint.EColumns.Target, target);
        }

        internal DbSurveyMainPoint(DatabaseContext databaseManager) : base(databaseManager) { }

        public void Init(AlneLor.Data.Basic.VelreRo point, string strCode, string strTime, AlneLor.Data.Basic.Observation observ, TotalstationSetup oSurveySetup, Target oTarget, SurveyMeasurementSet measurementsActual, SurveyMeasurementSet measurementsExpected)
        {
            // Forwards to the base initializer with null in the argument after the setup. Both
            // measurement sets pass through unchanged.
            Init(point, strCode, strTime, observ, oSurveySetup, null, oTarget, measurementsActual, measurementsExpected);
        }

        public bool HasEqualValues(DbSurveyMainPoint other)
        {
            // Unlike the auxiliary-point version, Setup and Target are not part of this
            // comparison, and the three doubles are compared exactly.
            return base.HasEqualValues(other) && SD == other.SD && Hz == other.Hz && V == other.V;
        }
    }
}
