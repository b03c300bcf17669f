/*
 * Keeps one main point of a track survey in memory (name, code, time, coordinates, raw
 * observation, actual and expected track measurements, and links to a setup, a report setup and a
 * target) and mirrors it to one row of the main-point table. Data arrives by one of three routes:
 * an Init overload inserts a new row and takes the returned id, InitFromDb and LoadFromReader fill
 * the fields from an existing row, and SelectList builds many objects from rows that reference one
 * setup. Afterwards each public property setter passes its backing field, the current Id and its
 * column to Table.UpdateAttribute. Until one of these routes has run, Id holds DbMisc.DefaultId,
 * and that is the id the setters pass. All database work uses the DbManager of the DatabaseContext
 * given to the constructor: each operation opens a command, flags RollBack on any exception,
 * rethrows, and always closes the manager.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using Observation = AlneLor.Data.Basic.Observation;
using AlneLor.Data.Misc;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
    /// <summary>
    /// Implements IIdentifiable through the Id property, which is only set inside this class: to
    /// DbMisc.DefaultId when there is no row, and to the row id after an insert or a load.
    /// </summary>
    public class DbBasicMainPoint : IIdentifiable
    {
        /// <summary>
        /// Nothing shown assigns this readonly field, so the value the class works with is whatever
        /// the virtual Table property returns.
        /// </summary>
        private readonly TableMainPoint m_oTable;
        /// <summary>
        /// Supplies the DbManager for every query and is passed on to the FromId and DbTarget
        /// lookups that resolve linked objects when a row is read.
        /// </summary>
        private DatabaseContext context;
        
        /// <summary>
        /// Row key. It equals DbMisc.DefaultId before an insert or load and again after Delete
        /// succeeds.
        /// </summary>
        private int     m_iId;

        private string  m_strName;
        private string  m_strCode;
        private string  m_strTime;
        private double  m_dEast;
        private double  m_dNorth;
        private double  m_dHeight;
        
        /// <summary>
        /// The "Actual" group is filled from a SurveyMeasurementSet's dStation, horizontal distance
        /// and height difference, and canted distance and height difference, in that order.
        /// </summary>
        private double  m_dStationActual;
        private double  m_dDeltaLateralActual;
        private double  m_dDeltaHeightActual;
        private double  m_dDeltaLateralInclinedActual;
        private double  m_dDeltaHeightInclinedActual;

        /// <summary>
        /// The "Expected" group has the same five-value layout as the actual group, but is filled
        /// from the second SurveyMeasurementSet.
        /// </summary>
        private double  m_dStationExpected;
        private double  m_dDeltaLateralExpected;
        private double  m_dDeltaHeightExpected;
        private double  m_dDeltaLateralInclinedExpected;
        private double  m_dDeltaHeightInclinedExpected;
        
        /// <summary>
        /// Raw observation values. They are written on insert and read on load, but no public
        /// property exposes them and HasEqualValues does not compare them.
        /// </summary>
        protected double  m_dSD;
        protected double  m_dHz;
        protected double  m_dV;

        /// <summary>
        /// Linked objects. They are stored as object parameters on insert, and on load they are
        /// rebuilt from their stored ids through the Select helpers at the end of the class.
        /// </summary>
        protected TotalstationSetup m_oSurveySetup;
        protected ReportSetup m_oReportSetup;
        protected Target    m_oTarget;

        /// <summary>
        /// Starts as double.Epsilon on a freshly constructed object. The insert always writes null
        /// to this column, and a later load replaces the value with the stored one or with NaN.
        /// </summary>
        private double  m_dCalcDeviation                        = double.Epsilon;
        private int     m_iMisc;

        /// <summary>
        /// Every setter, read, insert and delete goes through this property rather than the field,
        /// so a derived type that overrides it redirects all of them to its own table.
        /// </summary>
        public virtual TableMainPoint Table => m_oTable;
        
        /// <summary>
        /// Resolved on each access, so it always reflects the DbManager the context holds at that
        /// moment.
        /// </summary>
        protected DbManager DbManager => context.DbManager;
        
        /// <summary>
        /// The setter is private, so outside code sees the id change only through Init, InitFromDb
        /// or Delete.
        /// </summary>
        public int Id
        {
            get => m_iId;
            private set => m_iId = value;
        }

        /// <summary>
        /// Every settable property below follows the same pattern: the getter returns the field,
        /// and the setter hands the field by reference to Table.UpdateAttribute together with Id
        /// and the matching column.
        /// </summary>
        public string Name
        {
            get => m_strName;
            set => SetName(value);
        }

        public string Code
        {
            get => m_strCode;
            set => SetCode(value);
        }

        public string Time
        {
            get => m_strTime;
            set => SetTime(value);
        }
        
        public double East
        {
            get => m_dEast;
            set => SetEast(value);
        }

        public double North
        {
            get => m_dNorth;
            set => SetNorth( value );
        }
        
        public double Elevation
        {
            get => m_dHeight;
            set => SetElevation(value);
        }
        
        /// <summary>
        /// Station and lateral and height deltas of the actual measurement, split into the
        /// horizontal and the inclined (canted) variants.
        /// </summary>
        public double StationActual
        {
            get => m_dStationActual;
            set => SetStationActual(value);
        }
        
        public double DeltaLateralActual
        {
            get => m_dDeltaLateralActual;
            set => SetDeltaLateralActual(value);
        }

        public double DeltaHeightActual
        {
            get => m_dDeltaHeightActual;
            set => SetDeltaHeightActual(value);
        }
        
        public double DeltaLateralInclinedActual
        {
            get => m_dDeltaLateralInclinedActual;
            set => SetDeltaLateralInclinedActual(value);
        }
        public double DeltaHeightInclinedActual
        {
            get => m_dDeltaHeightInclinedActual;
            set => SetDeltaHeightInclinedActual(value);
        }
        /// <summary>
        /// Expected counterparts of the actual values above, kept so the two sets can be stored
        /// side by side in the same row.
        /// </summary>
        public double StationExpected
        {
            get => m_dStationExpected;
            set => SetStationExpected(value);
        }

        public double DeltaLateralExpected
        {
            get => m_dDeltaLateralExpected;
            set => SetDeltaLateralExpected(value);
        }
        public double DeltaHeightExpected
        {
            get => m_dDeltaHeightExpected;
            set => SetDeltaHeightExpected(value);
        }
        public double DeltaLateralInclinedExpected
        {
            get => m_dDeltaLateralInclinedExpected;
            set => SetDeltaLateralInclinedExpected(value);
        }
        public double DeltaHeightInclinedExpected
        {
            get => m_dDeltaHeightInclinedExpected;
            set => SetDeltaHeightInclinedExpected(value);
        }

        /// <summary>
        /// Reading this right after an insert gives whatever value the object held before, even
        /// though the row itself received null for this column.
        /// </summary>
        public double CalcDeviation
        {
            get => m_dCalcDeviation;
            set => SetCalcDeviation(value);
        }

        /// <summary>
        /// Misc is a plain integer column. It defaults to 0 on insert unless CreateNewDbEntry
        /// passes another value.
        /// </summary>
        public int Misc
        {
            get => m_iMisc;
            set => SetMisc(value);
        }

        /// <summary>
        /// The field is passed by ref so UpdateAttribute can both compare against and assign the
        /// in-memory value while addressing the row by Id and column. Each setter below differs
        /// only in the field and column it passes.
        /// </summary>
        private void SetName( string strNewValue )    
            => Table.UpdateAttribute( ref m_strName, strNewValue, Id, TableMainPoint.EColumns.Name, DbManager );
        private void SetCode( string strNewValue )    
            => Table.UpdateAttribute( ref m_strCode, strNewValue, Id, TableMainPoint.EColumns.Code, DbManager );
        private void SetTime( string strNewValue )    
            => Table.UpdateAttribute( ref m_strTime, strNewValue, Id, TableMainPoint.EColumns.Time, DbManager );
        private void SetEast( double dNewValue )      
            => Table.UpdateAttribute( ref m_dEast, dNewValue, Id, TableMainPoint.EColumns.East, DbManager );
        private void SetNorth( double dNewValue )     
            => Table.UpdateAttribute( ref m_dNorth, dNewValue, Id, TableMainPoint.EColumns.North, DbManager);
        private void SetElevation( double dNewValue ) 
            => Table.UpdateAttribute( ref m_dHeight, dNewValue, Id, TableMainPoint.EColumns.Elevation, DbManager);
        
        private void SetMisc( int iNewValue )
            => Table.UpdateAttribute( ref m_iMisc, iNewValue, Id, TableMainPoint.EColumns.Misc, DbManager );
        
        private void SetStationActual(double dNewValue)
            => Table.UpdateAttribute( ref m_dStationActual, dNewValue, Id, TableMainPoint.EColumns.StationActual, DbManager);
        private void SetDeltaLateralActual(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaLateralActual, dNewValue, Id, TableMainPoint.EColumns.DeltaLateralActual, DbManager);
        private void SetDeltaHeightActual(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaHeightActual, dNewValue, Id, TableMainPoint.EColumns.DeltaHeightActual, DbManager);
        private void SetDeltaLateralInclinedActual(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaLateralInclinedActual, dNewValue, Id, TableMainPoint.EColumns.DeltaLateralInclinedActual, DbManager);
        private void SetDeltaHeightInclinedActual(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaHeightInclinedActual, dNewValue, Id, TableMainPoint.EColumns.DeltaHeightInclinedActual, DbManager);

        private void SetStationExpected(double dNewValue)
            => Table.UpdateAttribute( ref m_dStationExpected, dNewValue, Id, TableMainPoint.EColumns.StationExpected, DbManager);
        private void SetDeltaLateralExpected(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaLateralExpected, dNewValue, Id, TableMainPoint.EColumns.DeltaLateralExpected, DbManager);
        private void SetDeltaHeightExpected(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaHeightExpected, dNewValue, Id, TableMainPoint.EColumns.DeltaHeightExpected, DbManager);
        private void SetDeltaLateralInclinedExpected(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaLateralInclinedExpected, dNewValue, Id, TableMainPoint.EColumns.DeltaLateralInclinedExpected, DbManager);
        private void SetDeltaHeightInclinedExpected(double dNewValue)
            => Table.UpdateAttribute( ref m_dDeltaHeightInclinedExpected, dNewValue, Id, TableMainPoint.EColumns.DeltaHeightInclinedExpected, DbManager);
        private void SetCalcDeviation(double dNewValue)
            => Table.UpdateAttribute( ref m_dCalcDeviation, dNewValue, Id, TableMainPoint.EColumns.CalcDeviation, DbManager);

        /// <summary>
        /// Internal, so only this assembly creates instances. The object starts with no row; call
        /// an Init overload or InitFromDb before relying on Id.
        /// </summary>
        internal DbBasicMainPoint( DatabaseContext root )
        {
            context = root;
            Id = DbMisc.DefaultId;
        }

        /// <summary>
        /// Flattens a point, an optional observation and two measurement sets into the private
        /// Init, which inserts a new row. Misc is left at its default of 0. The point and both
        /// measurement sets, along with their MeasurementHorizontal and MeasurementCanted members,
        /// must be non-null, because they are dereferenced without checks.
        /// </summary>
        public void Init(
            VelreRo point,
            string strCode,
            string strTime,
            Observation observ,
            TotalstationSetup oSurveySetup, 
            ReportSetup oReportSetup,
            Target oTarget,
            SurveyMeasurementSet measurementsActual,
            SurveyMeasurementSet measurementsExpected)
        {
            // A missing observation is replaced by a default Observation, so its Sd, Hz and V are
            // stored instead of the call failing.
            if ( observ == null )
            {
                observ = new Observation();
            }
            
            // Argument order must match the private Init: the five actual values and then the five
            // expected values, each in the order station, horizontal distance, horizontal height
            // difference, canted distance, canted height difference.
            Init( point.Name, strCode, strTime, point.East, point.North, point.Elevation, 
                observ.Sd, observ.Hz, observ.V,
                oSurveySetup, oReportSetup, oTarget,
                measurementsActual.dStation, 
                measurementsActual.MeasurementHorizontal.Distance,
                measurementsActual.MeasurementHorizontal.HeightDifference, 
                measurementsActual.MeasurementCanted.Distance,
                measurementsActual.MeasurementCanted.HeightDifference,
                measurementsExpected.dStation, 
                measurementsExpected.MeasurementHorizontal.Distance,
                measurementsExpected.MeasurementHorizontal.HeightDifference, 
                measurementsExpected.MeasurementCanted.Distance,
                measurementsExpected.MeasurementCanted.HeightDifference
            );
        }
        
        /// <summary>
        /// Reads the row with the given id and hands the reader to LoadFromReader. Whether anything
        /// is loaded when no row matches is decided inside ReadEntryById.
        /// </summary>
        public void InitFromDb(int id)
        {
            Table.ReadEntryById(DbManager, id, LoadFromReader);
        }

        /// <summary>
        /// Fills every field directly instead of through the property setters, so loading a row
        /// never triggers UpdateAttribute write-backs.
        /// </summary>
        internal void LoadFromReader( DbDataReader reader )
        {
            DbReaderHelper<TableMainPoint.EColumns> helper = new DbReaderHelper<TableMainPoint.EColumns>( reader, Table );
            
            // Id, name and code are read into locals and assigned only after the other columns, so
            // they stay unchanged if an earlier column read throws.
            int id          = helper.GetInteger( TableMainPoint.EColumns.Id );
            string strName  = helper.GetString( TableMainPoint.EColumns.Name );
            string strCode  = helper.GetString( TableMainPoint.EColumns.Code );
            // Time, the coordinates and Misc are required reads, while the observation and
            // measurement columns below fall back to NaN.
            m_strTime       = helper.GetString( TableMainPoint.EColumns.Time );

            m_dEast         = helper.GetDouble( TableMainPoint.EColumns.East );
            m_dNorth        = helper.GetDouble( TableMainPoint.EColumns.North );
            m_dHeight       = helper.GetDouble( TableMainPoint.EColumns.Elevation );

            // NaN marks a value that is absent from the row. Because NaN == NaN is false, any
            // point carrying such a value fails HasEqualValues, even when compared against itself.
            m_dSD           = helper.GetOptional( TableMainPoint.EColumns.SD, double.NaN );
            m_dHz           = helper.GetOptional( TableMainPoint.EColumns.Hz, double.NaN );
            m_dV            = helper.GetOptional( TableMainPoint.EColumns.V, double.NaN );

            // Each linked object is rebuilt from the id stored in its column by the matching
            // Select helper, which uses the same context.
            m_oSurveySetup  = helper.GetObject<StoredTotalstationSetup>( TableMainPoint.EColumns.SurveySetup,
                SelectTotalstationSetup );
            m_oReportSetup = helper.GetObject<DbReportSetup>( TableMainPoint.EColumns.ReportSetup,
                SelectReportSetup );
            m_oTarget       = helper.GetObject<DbTarget>( TableMainPoint.EColumns.Target, SelectTarget );

            // Actual measurement values, with NaN as the fallback for a missing value.
            m_dStationActual = helper.GetOptional( TableMainPoint.EColumns.StationActual, double.NaN );
            m_dDeltaLateralActual = helper.GetOptional( TableMainPoint.EColumns.DeltaLateralActual, double.NaN );
            m_dDeltaHeightActual = helper.GetOptional( TableMainPoint.EColumns.DeltaHeightActual, double.NaN );
            m_dDeltaLateralInclinedActual = helper.GetOptional( TableMainPoint.EColumns.DeltaLateralInclinedActual, 
                double.NaN );
            m_dDeltaHeightInclinedActual = helper.GetOptional( TableMainPoint.EColumns.DeltaHeightInclinedActual, 
                double.NaN );

            m_dStationExpected = helper.GetOptional( TableMainPoint.EColumns.StationExpected, double.NaN );
            m_dDeltaLateralExpected = helper.GetOptional( TableMainPoint.EColumns.DeltaLateralExpected, double.NaN );
            m_dDeltaHeightExpected = helper.GetOptional( TableMainPoint.EColumns.DeltaHeightExpected, double.NaN );
            m_dDeltaLateralInclinedExpected = helper.GetOptional( TableMainPoint.EColumns.DeltaLateralInclinedExpected, 
                double.NaN );
            m_dDeltaHeightInclinedExpected = helper.GetOptional( TableMainPoint.EColumns.DeltaHeightInclinedExpected, 
                double.NaN );

            // The insert writes null to this column, so a freshly inserted row that is loaded back
            // gets NaN here unless the value was updated in between.
            m_dCalcDeviation = helper.GetOptional( TableMainPoint.EColumns.CalcDeviation, double.NaN );
            
            // Assigned last, together with name and code, once all other columns have been read.
            Id =    id;
            m_strName = strName;
            m_strCode = strCode;
            
            // Read as a required integer, unlike the optional doubles above.
            m_iMisc = helper.GetInteger( TableMainPoint.EColumns.Misc );
        }
        
        /// <summary>
        /// Copies every field of an existing SurveyStakeoutPoint into a new row. The report setup
        /// and Misc are not taken from the point and default to null and 0. It is protected, so
        /// derived types use it to persist a point they already hold.
        /// </summary>
        protected void CreateNewDbEntry(
            SurveyStakeoutPoint point,
            ReportSetup oReportSetup = null,
            int iMisc = 0 )
        {
            Init( point.Name, point.Code, point.Time, point.East, point.North, point.Elevation, 
                point.SD, point.Hz, point.V,
                point.Setup, oReportSetup, point.Target,
                point.StationActual, point.DeltaLateralActual,
                point.DeltaHeightActual, point.DeltaLateralInclinedActual, point.DeltaHeightInclinedActual,
                point.StationExpected, point.DeltaLateralExpected,
                point.DeltaHeightExpected, point.DeltaLateralInclinedExpected, point.DeltaHeightInclinedExpected,
                iMisc
            );
        }
        
        /// <summary>
        /// Sets all fields first, then inserts the row and stores the returned id. If the insert
        /// throws, the fields keep the new values but Id remains DbMisc.DefaultId.
        /// </summary>
        private void Init(
            string strName, string strCode, string strTime,
            double dEast, double dNorth, double dElevation, double dSd, double dHz, double dV,
            TotalstationSetup oSurveySetup,
            ReportSetup oReportSetup,
            Target oTarget,
            double dStationActual,
            double dDeltaLateralActual, double dDeltaHeightActual, double dDeltaLateralInclinedActual,
            double dDeltaHeightInclinedActual,
            double dStationExpected,
            double dDeltaLateralExpected, double dDeltaHeightExpected, double dDeltaLateralInclinedExpected,
            double dDeltaHeightInclinedExpected,
            int iMisc = 0 )
        {
            // Reset first, so an object that already had a row never keeps the old id while the
            // new insert is pending or after it fails.
            Id = DbMisc.DefaultId;
            
            m_strTime = strTime;

            m_dEast = dEast;
            m_dNorth = dNorth;
            m_dHeight = dElevation;

            m_dSD = dSd;
            m_dHz = dHz;
            m_dV = dV;

            m_oSurveySetup = oSurveySetup;
            m_oReportSetup = oReportSetup;
            m_oTarget = oTarget;
            m_iMisc = iMisc;

            m_dStationActual = dStationActual;
            m_dDeltaLateralActual = dDeltaLateralActual;
            m_dDeltaHeightActual = dDeltaHeightActual;
            m_dDeltaLateralInclinedActual = dDeltaLateralInclinedActual;
            m_dDeltaHeightInclinedActual = dDeltaHeightInclinedActual;

            m_dStationExpected = dStationExpected;
            m_dDeltaLateralExpected = dDeltaLateralExpected;
            m_dDeltaHeightExpected = dDeltaHeightExpected;
            m_dDeltaLateralInclinedExpected = dDeltaLateralInclinedExpected;
            m_dDeltaHeightInclinedExpected = dDeltaHeightInclinedExpected;
            
            m_strName = strName;
            m_strCode = strCode;

            // The command comes from the shared DbManager. The finally block disposes it and
            // closes the manager whether or not the insert succeeded.
            DbCommand command = DbManager.Open( true );

            try
            {
                // ExecuteScalar's result is unboxed to long and then narrowed to int. For example,
                // a returned 42L makes Id 42.
                Id = (int) InsertNewDbEntry( command,
                    strName, strCode, strTime, 
                    dEast, dNorth, dElevation, dSd, dHz, dV,
                    oSurveySetup, oReportSetup, oTarget,
                    dStationActual, dDeltaLateralActual, dDeltaHeightActual, dDeltaLateralInclinedActual, 
                    dDeltaHeightInclinedActual,
                    dStationExpected, dDeltaLateralExpected, dDeltaHeightExpected, dDeltaLateralInclinedExpected,
                    dDeltaHeightInclinedExpected,
                    iMisc );
            }
            catch ( Exception )
            {
                // Marks the shared manager for rollback before rethrowing, so the caller still
                // sees the original exception.
                DbManager.RollBack = true;
                throw;
            }
            finally
            {
                // Dispose comes before Close, which keeps the same order as in Delete.
                command?.Dispose();
                DbManager.Close();
            }
        }
        
        /// <summary>
        /// Binds one parameter for every column of the default insert query and returns the first
        /// column of the first result row. That value must be a boxed long, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private long InsertNewDbEntry(
            DbCommand command,
            string strName, string strCode, string strTime,
            double dEast, double dNorth, double dElevation, double dSd, double dHz, double dV,
            TotalstationSetup oSurveySetup,
            ReportSetup oReportSetup,
            Target oTarget,
            double dStationActual,
            double dDeltaLateralActual, double dDeltaHeightActual, double dDeltaLateralInclinedActual,
            double dDeltaHeightInclinedActual,
            double dStationExpected,
            double dDeltaLateralExpected, double dDeltaHeightExpected, double dDeltaLateralInclinedExpected,
            double dDeltaHeightInclinedExpected,
            int    misc )
        {
            // The parameters added below must match this query's placeholders, and CheckParameters
            // validates them before execution.
            command.CommandText = Table.DefaultInsertQuery;

            // Id is bound as null, so the returned value, not this parameter, supplies the row
            // key.
            TableBase<TableMainPoint.EColumns>.AddStringParameter( command, TableMainPoint.EColumns.Id, null );
            TableBase<TableMainPoint.EColumns>.AddStringParameter( command, TableMainPoint.EColumns.Name, strName );
            TableBase<TableMainPoint.EColumns>.AddStringParameter( command, TableMainPoint.EColumns.Code, strCode );
            TableBase<TableMainPoint.EColumns>.AddStringParameter( command, TableMainPoint.EColumns.Time, strTime );

            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.East, dEast );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.North, dNorth );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.Elevation, dElevation );

            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.SD, dSd );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.Hz, dHz );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.V, dV );
            
            TableBase<TableMainPoint.EColumns>.AddObjectParameter( command, TableMainPoint.EColumns.Target, oTarget );
            TableBase<TableMainPoint.EColumns>.AddObjectParameter( command, TableMainPoint.EColumns.SurveySetup, oSurveySetup );
            TableBase<TableMainPoint.EColumns>.AddObjectParameter( command, TableMainPoint.EColumns.ReportSetup, oReportSetup );
            
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.StationActual, dStationActual );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaLateralActual, dDeltaLateralActual );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaHeightActual, dDeltaHeightActual );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaLateralInclinedActual,
                dDeltaLateralInclinedActual);
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaHeightInclinedActual,
                dDeltaHeightInclinedActual );
            
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.StationExpected, dStationExpected );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaLateralExpected, dDeltaLateralExpected );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaHeightExpected, dDeltaHeightExpected );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaLateralInclinedExpected,
                dDeltaLateralInclinedExpected);
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.DeltaHeightInclinedExpected,
                dDeltaHeightInclinedExpected );

            // CalcDeviation is always inserted as null, whatever the field holds.
            TableBase<TableMainPoint.EColumns>.AddStringParameter( command, TableMainPoint.EColumns.CalcDeviation, null );
            
            // New rows are always stored as not deleted.
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.IsDeleted, false );
            TableBase<TableMainPoint.EColumns>.AddParameterValue( command, TableMainPoint.EColumns.Misc, misc );
            
            // Runs after all parameters are bound, so it sees the complete set.
            Table.CheckParameters( command );
            
            // The explicit (long) cast is an unboxing conversion and succeeds only if the provider
            // returns a long.
            return (long) command.ExecuteScalar();
        }
        
        /// <summary>
        /// Removes the row with the current Id through the table, using the same open, rollback and
        /// close pattern as the insert.
        /// </summary>
        public void Delete()
        {
            DbCommand command = DbManager.Open( true );

            try
            {
                Table.DeleteEntryWithId( command, Id );
            }
            catch ( Exception )
            {
                DbManager.RollBack = true;
                throw;
            }
            finally
            {
                command?.Dispose();
                DbManager.Close();
            }
            
            // Reached only after a successful delete, because the catch rethrows. On failure, Id
            // keeps the old row id.
            Id = DbMisc.DefaultId;
        }

        /// <summary>
        /// Selects every row whose columnMainPoint column equals the setup's stored id and maps
        /// each row through func. A null setup returns null rather than an empty list, so callers
        /// must check for null.
        /// </summary>
        internal static List<T0> SelectList<T0>( DatabaseContext root,
            ISetup setup, 
            TableMainPoint table,
            TableMainPoint.EColumns columnMainPoint,
            Func<DatabaseContext, DbDataReader, T0> func )
        {
            // Returns before the DbManager is opened, so no Close is needed on this path.
            if ( setup == null )
            {
                return null;
            }

            try
            {
                using ( DbCommand command = root.DbManager.Open( true ) )
                {
                    // The setup's database id is the filter value. For example, a setup stored as
                    // 7 selects the rows whose columnMainPoint column holds 7.
                    int nrDb = DbMisc.GetObjectId( setup );
                    table.ApplySelectFromWhereIdIsCommand( command, columnMainPoint, nrDb );
                    
                    using ( DbDataReader reader = command.ExecuteReader() )
                    {
                        List<T0> list = new List<T0>();
                    
                        while ( reader.Read() )
                        {
                            if ( reader == null )
                            {
                                continue;
                            }

                            // func receives the context and the reader positioned on the current
                            // row and must read only that row, because the loop advances the
                            // reader after each call.
                            T0 t = func.Invoke( root, reader );
                    
                            list.Add( t );
                        }

                        // The list is returned from inside the using blocks, so the reader and the
                        // command are disposed first, and then the finally block closes the
                        // manager.
                        return list;
                    }
                }
            }            
            catch ( Exception )
            {
                // On any failure during the query or the mapping, the manager is flagged for
                // rollback and the exception propagates, so no partial list is returned.
                root.DbManager.RollBack = true;
                throw;
            }
            finally
            {
                root.DbManager.Close();
            }
        }
        
        /// <summary>
        /// Compares the stored values through the public properties with ==, evaluating every
        /// comparison with &amp;= instead of stopping at the first difference. other must be
        /// non-null. Setups, the target, CalcDeviation and the raw observation are not compared.
        /// </summary>
        public bool HasEqualValues(DbBasicMainPoint other)
        {
            Boolean bResult = true;
            bResult &= Name == other.Name;
            bResult &= Code == other.Code;
            bResult &= Time == other.Time;
            
            // Doubles are compared exactly, so 1.0 and 1.0000000001 differ, and NaN never equals
            // NaN.
            bResult &= East == other.East;
            bResult &= North == other.North;
            bResult &= Elevation == other.Elevation;
            
            bResult &= StationActual == other.StationActual;
            bResult &= DeltaLateralActual == other.DeltaLateralActual;
            bResult &= DeltaHeightActual == other.DeltaHeightActual;
            bResult &= DeltaLateralInclinedActual == other.DeltaLateralInclinedActual;
            bResult &= DeltaHeightInclinedActual == other.DeltaHeightInclinedActual;
            
            bResult &= StationExpected == other.StationExpected;
            bResult &= DeltaLateralExpected == other.DeltaLateralExpected;
            bResult &= DeltaHeightExpected == other.DeltaHeightExpected;
            bResult &= DeltaLateralInclinedExpected == other.DeltaLateralInclinedExpected;
            bResult &= DeltaHeightInclinedExpected == other.DeltaHeightInclinedExpected;
            
            // Id and Misc are included only when other is a DbSurveyMainPoint. Otherwise two
            // points with different ids can still compare equal.
            if (other is DbSurveyMainPoint otherT)
            {
                bResult &= Id == otherT.Id;
                bResult &= Misc == otherT.Misc;
            }
            
            return bResult;
        }

        /// <summary>
        /// Lookup passed to GetObject when the row is read, turning the stored setup id back into
        /// an object through the shared context.
        /// </summary>
        private StoredTotalstationSetup SelectTotalstationSetup( int id ) 
            => StoredTotalstationSetup.FromId( context, id );

        private DbReportSetup SelectReportSetup( int id ) 
            => DbReportSetup.FromId( context, id );
        
        /// <summary>
        /// Unlike the two FromId lookups, this constructs a new DbTarget directly from the id and
        /// the context.
        /// </summary>
        private DbTarget SelectTarget( int id )
            => new DbTarget( id, context );
    }
}
