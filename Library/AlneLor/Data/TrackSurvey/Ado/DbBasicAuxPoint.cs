/*
 * Maps one row of an auxiliary-point table to an object whose fields cache the row's values. Each
 * property setter writes its column through Table.UpdateAttribute, using the row Id and the shared
 * DbManager. A new row is made through Init or CreateNewDbEntry, which both go through InitPrivate
 * and then Create. An existing row is loaded through InitFromDb and LoadFromReader. SelectEntries
 * builds many items for one setup. InitPrivate, SelectEntries and Delete all close the DbManager
 * in a finally block, and the first two set RollBack before rethrowing an error.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Misc.Ado;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Cylenix;
using Observation = AlneLor.Data.Basic.Observation;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
	public class DbBasicAuxPoint : IIdentifiable
	{
		#region Attributes

		/// <summary>
		/// Supplies the DbManager for every read, write and delete, and is passed to the factories
		/// that rebuild linked setups and targets.
		/// </summary>
		private DatabaseContext context;
		private readonly TableAuxPoint m_oTable;

		protected DbManager DbManager
		{
			get { return context.DbManager; }
		}
		public virtual TableAuxPoint Table
		{
			get { return m_oTable; }
		}

		/// <summary>
		/// Holds DbMisc.DefaultId until an insert or a load sets it. Setters pass this value as the
		/// row key, so they should only be used after the object is bound to a row.
		/// </summary>
		private int m_iId;
		public int Id
		{
			get => m_iId;
			private set => m_iId = value;
		}

		private string m_strName;
		public string Name
		{
			get => m_strName;
			set
			{
				// The field is passed by ref with its column, so UpdateAttribute gets both the
				// cached value and the target column in one call; the other setters follow the
				// same pattern.
				Table.UpdateAttribute(ref m_strName, value, Id,
									  TableAuxPoint.EColumns.Name, DbManager);
			}
		}

		private string m_strCode;
		public string Code
		{
			get => m_strCode;
			set
			{
				Table.UpdateAttribute(ref m_strCode, value, Id,
									  TableAuxPoint.EColumns.Code, DbManager);
			}
		}

		private string m_strTime;
		public string Time
		{
			get => m_strTime;
			set
			{
				Table.UpdateAttribute(ref m_strTime, value, Id,
									  TableAuxPoint.EColumns.Time, DbManager);
			}
		}

		private double m_dEast;
		public double East
		{
			get => m_dEast;
			set
			{
				Table.UpdateAttribute(ref m_dEast, value, Id,
									  TableAuxPoint.EColumns.East, DbManager);
			}
		}

		private double m_dNorth;
		public double North
		{
			get => m_dNorth;
			set
			{
				Table.UpdateAttribute(ref m_dNorth, value, Id,
									  TableAuxPoint.EColumns.North, DbManager);
			}
		}

		private double m_dHeight;
		public double Elevation
		{
			get => m_dHeight;
			set
			{
				Table.UpdateAttribute(ref m_dHeight, value, Id,
									  TableAuxPoint.EColumns.Elevation, DbManager);
			}
		}

		/// <summary>
		/// These measured values have no public property and are set only by InitPrivate and
		/// LoadFromReader. After a load they are NaN when the column holds no value.
		/// </summary>
		protected double SlopeDistance;
		protected double HorizontalAngle;
		protected double VerticalAngle;

		protected TotalstationSetup m_oSurveySetup;
		protected ReportSetup m_oReportSetup;
		protected Target m_oTarget;

		/// <summary>
		/// Starts at Double.Epsilon, and InitPrivate leaves it unchanged while Create writes null
		/// to the column. A newly created point therefore holds Epsilon here, but the same row
		/// reloaded holds NaN.
		/// </summary>
		private double m_dCalcDevation = Double.Epsilon;
		public double CalcDeviation
		{
			get => m_dCalcDevation;
			set
			{
				Table.UpdateAttribute(ref m_dCalcDevation, value, Id,
									  TableAuxPoint.EColumns.CalcDeviation,
									  DbManager);
			}
		}

		private int m_iMisc;
		public int Misc
		{
			get => m_iMisc;
			set
			{
				Table.UpdateAttribute(ref m_iMisc, value, Id,
									  TableAuxPoint.EColumns.Misc,
									  DbManager);
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Leaves the object unbound with the default Id. Init, InitFromDb or CreateNewDbEntry must
		/// follow before the property setters are used.
		/// </summary>
		internal DbBasicAuxPoint(DatabaseContext dbStorage)
		{
			context = dbStorage;
			Id = DbMisc.DefaultId;
		}

		#endregion

		#region Create new instance

		/// <summary>
		/// Creates a new auxiliary point and stores it in the database.
		/// </summary>
		public void Init(VelreRo point, string strCode, string strTime,
						 Observation observ,
						 TotalstationSetup oSurveySetup,
						 ReportSetup oReportSetup, Target oTarget)
		{
			// A missing observation is replaced by a new Observation, so Sd, Hz and V take that
			// type's default values; Misc is stored as 0.
			if (observ == null)
				observ = new Observation();
			InitPrivate(point.Name, strCode, strTime,
						point.East, point.North, point.Elevation,
						observ.Sd, observ.Hz, observ.V,
						oSurveySetup, oReportSetup, oTarget, 0);
		}

		#endregion

		#region Read from database

		public void InitFromDb(int id)
		{
			// ReadEntryById hands the row with this id to LoadFromReader.
			Table.ReadEntryById(context.DbManager, id, LoadFromReader);
		}

		internal void LoadFromReader(DbDataReader dataReader)
		{
			var reader = new DbReaderHelper<TableAuxPoint.EColumns>(dataReader, Table);

			// Fields are assigned directly rather than through the setters, so loading a row does
			// not write its values back to the database.
			Id = reader.GetInteger(TableAuxPoint.EColumns.Id);
			m_strName = reader.GetString(TableAuxPoint.EColumns.Name);
			m_strCode = reader.GetString(TableAuxPoint.EColumns.Code);
			m_strTime = reader.GetString(TableAuxPoint.EColumns.Time);
			m_dEast = reader.GetDouble(TableAuxPoint.EColumns.East);
			m_dNorth = reader.GetDouble(TableAuxPoint.EColumns.North);
			m_dHeight = reader.GetDouble(TableAuxPoint.EColumns.Elevation);
			SlopeDistance = reader.GetOptional(TableAuxPoint.EColumns.SD, Double.NaN);
			HorizontalAngle = reader.GetOptional(TableAuxPoint.EColumns.Hz, Double.NaN);
			VerticalAngle = reader.GetOptional(TableAuxPoint.EColumns.V, Double.NaN);
			// Linked objects are rebuilt from their stored ids through these delegates, each of
			// which uses the same context.
			m_oSurveySetup = reader.GetObject(
				TableAuxPoint.EColumns.SurveySetup,
				id=>StoredTotalstationSetup.FromId(context, id));
			m_oReportSetup = reader.GetObject(TableAuxPoint.EColumns.ReportSetup,
											  id => DbReportSetup.FromId(context, id));
			m_oTarget = reader.GetObject(TableAuxPoint.EColumns.Target,
										 id => new DbTarget(id, context));
			m_dCalcDevation = reader.GetOptional(TableAuxPoint.EColumns.CalcDeviation,
												 Double.NaN);
			m_iMisc = reader.GetInteger(TableAuxPoint.EColumns.Misc);
		}

		/// <summary>
		/// Copies every value except the report setup from the given point; the report setup and
		/// Misc come from the caller instead.
		/// </summary>
		protected void CreateNewDbEntry(ISurveyAuxPoint pt,
										ReportSetup oReportSetup=null,
										int iMisc=0)
		{
			InitPrivate(pt.Name, pt.Code, pt.Time, pt.East, pt.North, pt.Elevation,
						pt.SD, pt.Hz, pt.V ,pt.Setup, oReportSetup, pt.Target, iMisc);
		}

		/// <summary>
		/// Creates a database entry for the auxiliary point and similar
		/// object types.
		/// </summary>
		private void InitPrivate(string strName, string strCode, string strTime,
								double dEast, double dNorth, double dHeight,
								double dSD, double dHz, double dV,
								TotalstationSetup oSurveySetup,
								ReportSetup oReportSetup, Target oTarget, int iMisc)
		{
			// Id is reset first, so if the insert throws, Id stays at the default while the other
			// fields already hold the new values.
			Id = DbMisc.DefaultId;
			m_strName = strName;
			m_strCode = strCode;
			m_strTime = strTime;
			m_dEast = dEast;
			m_dNorth = dNorth;
			m_dHeight = dHeight;
			SlopeDistance = dSD;
			HorizontalAngle = dHz;
			VerticalAngle = dV;
			m_oSurveySetup = oSurveySetup;
			m_oReportSetup = oReportSetup;
			m_oTarget = oTarget;
			m_iMisc = iMisc;

			try
			{
				using (DbCommand oCommand = context.DbManager.Open(true))
				{
					Id = (int)Create(oCommand, strName, strCode, strTime,
									 dEast, dNorth, dHeight,
									 dSD, dHz, dV,
									 oSurveySetup, oReportSetup, oTarget, iMisc);
				}
			}
			catch (Exception)
			{
				// RollBack is set before the rethrow, so the Close call in finally runs with the
				// flag already set.
				context.DbManager.RollBack = true;
				throw;
			}
			finally
			{
				// Close runs in the finally block, so it is reached even when the insert throws.
				context.DbManager.Close();
			}
		}

		private long Create(DbCommand dbCommand,
							string strName, string strCode, string strTime,
							double dEast, double dNorth, double dHeight,
							double dSD, double dHz, double dV,
							TotalstationSetup oSurveySetup,
							ReportSetup oReportSetup, Target oTarget, int iMisc)
		{
			dbCommand.CommandText = Table.DefaultInsertQuery;
			// Parameters are added for each column named by DefaultInsertQuery. Id is sent as null
			// so the database assigns it, and ExecuteScalar returns that new key as a long, which
			// InitPrivate narrows to int.
			TableBase<TableAuxPoint.EColumns>.AddStringParameter(dbCommand, TableAuxPoint.EColumns.Id, null);
			TableBase<TableAuxPoint.EColumns>.AddStringParameter(dbCommand, TableAuxPoint.EColumns.Name, strName);
			TableBase<TableAuxPoint.EColumns>.AddStringParameter(dbCommand, TableAuxPoint.EColumns.Code, strCode);
			TableBase<TableAuxPoint.EColumns>.AddStringParameter(dbCommand, TableAuxPoint.EColumns.Time, strTime);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.East, dEast);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.North, dNorth);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.Elevation, dHeight);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.SD, dSD);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.Hz, dHz);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.V, dV);
			TableBase<TableAuxPoint.EColumns>.AddObjectParameter(dbCommand, TableAuxPoint.EColumns.Target, oTarget);
			TableBase<TableAuxPoint.EColumns>.AddObjectParameter(dbCommand, TableAuxPoint.EColumns.SurveySetup, oSurveySetup);
			TableBase<TableAuxPoint.EColumns>.AddObjectParameter(dbCommand, TableAuxPoint.EColumns.ReportSetup, oReportSetup);
			// A new row always starts with no calculated deviation and with IsDeleted set to
			// false.
			TableBase<TableAuxPoint.EColumns>.AddStringParameter(dbCommand, TableAuxPoint.EColumns.CalcDeviation, null);
			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.IsDeleted, false);

			TableBase<TableAuxPoint.EColumns>.AddParameterValue(dbCommand, TableAuxPoint.EColumns.Misc, iMisc);

			// Runs before execution so that the parameter set is checked against the table's
			// columns.
			Table.CheckParameters(dbCommand);
			return (long)dbCommand.ExecuteScalar();
		}

		internal static List<T> SelectEntries<T>(DatabaseContext oStorage,
			ISetup oSetup, TableAuxPoint oTable, TableAuxPoint.EColumns eColumn,
			Func<DatabaseContext, DbDataReader, T> ctor) 
		{
			// A null setup yields null, not an empty list, so callers must handle both cases.
			if (oSetup == null)
				return null;

			try
			{
				using (DbCommand oCommand = oStorage.DbManager.Open(true))
				{
					// The setup's stored id is the value matched against eColumn, for example the
					// SurveySetup column.
					int id = DbMisc.GetObjectId(oSetup);
					oTable.ApplySelectFromWhereIdIsCommand(oCommand, eColumn, id);

					using (DbDataReader oReader = oCommand.ExecuteReader())
					{
						var objects = new List<T>();
						while (oReader.Read())
						{
							if (oReader != null)
							{
								// The caller's delegate builds one item from the current row; the
								// list keeps the order in which the reader returns the rows.
								T aux = ctor(oStorage, oReader);
								objects.Add(aux);
							}
						}
						return objects;
					}
				}
			}
			catch (Exception)
			{
				oStorage.DbManager.RollBack = true;
				throw;
			}
			finally
			{
				oStorage.DbManager.Close();
			}
		}

		#endregion

		#region Delete

		public void Delete()
		{
			// Open is called before the try block, so if Open throws, neither Dispose nor Close
			// runs here.
			DbCommand cmd = context.DbManager.Open(true);

			try
			{
				Table.DeleteEntryWithId(cmd, Id);
			}
			finally
			{
				if (cmd != null)
					cmd.Dispose();
				context.DbManager.Close();
			}
			// Id is reset only if the delete succeeded, so the object no longer refers to the
			// removed row.
			Id = DbMisc.DefaultId;
		}

		#endregion

		#region Object comparison

		/// <summary>
		/// Compares only the cached identity, coordinate and Misc values. Measurements, linked
		/// objects and CalcDeviation are ignored. Doubles are compared exactly, so an East value of
		/// NaN never matches, and two unbound points both have the default Id.
		/// </summary>
		public bool HasEqualValues(DbBasicAuxPoint other)
		{
			if (other == null)
				return false;

			// The &= operator keeps evaluating every comparison instead of stopping at the first
			// mismatch.
			bool equal = true;
			equal &= this.Name == other.Name;
			equal &= this.Code == other.Code;
			equal &= this.Time == other.Time;
			equal &= this.East == other.East;
			equal &= this.North == other.North;
			equal &= this.Elevation == other.Elevation;
			equal &= this.Id == other.Id;
			equal &= this.Misc == other.Misc;

			return equal;
		}

		#endregion
	}
}
