using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

/// <summary>
/// A track element of a quality report stored in its table (Table of the subclass): the main
/// points it runs between, its length and index and the horizontal, vertical and cant values of
/// one row. Each setter writes its column at once; Init inserts a new row.
/// </summary>
internal abstract class DbTrackElementBase : ITrackElementBase, IIdentifiable
{
	private readonly DatabaseContext? m_cDb;

	private ReportEntryMainPoint m_cMainpointBegin;
	private ReportEntryMainPoint m_cMainpointEnd;
	private double m_dLength = double.NaN;
	private int m_iTEIndex;
	private Qualityreport m_cQualityReport;
	protected EElementSymbol m_eElementSymbol = EElementSymbol.Unknown;
	protected double m_dRadius = double.NaN;
	protected double m_dSlope = double.NaN;
	protected double m_dCantValue = double.NaN;
	protected double m_dRampRatio = double.NaN;
	protected double m_dRadiusBegin = double.NaN;
	protected double m_dTangentLengthB = double.NaN;
	protected double m_dHeightBegin = double.NaN;
	protected EElementType m_eElementType = EElementType.Unknown;
	protected VertAlignRoundingType m_eRoundingTypeB = VertAlignRoundingType.NONE;

	protected DbTrackElementBase(DatabaseContext? a_cDb)
	{
		m_cDb = a_cDb;
		// Id stays at DbMisc.DefaultId until Init inserts a row or InitFromDb/LoadFromReader reads
		// one. Setters called before that pass the default id to UpdateAttribute.
		Id = DbMisc.DefaultId;
	}

	public int Id { get; private set; }

	public abstract TableTrackElement Table { get; }

	public abstract EElementClass ElementClass { get; }

	public ReportEntryMainPoint MainpointBegin
	{
		get => m_cMainpointBegin;
		// Both the current and the new main point are cast to ReportEntryMainPointItem. Any other
		// non-null ReportEntryMainPoint throws InvalidCastException here, and the field then keeps
		// its old value.
		set => m_cMainpointBegin = Table.UpdateReferenceIfChanged((ReportEntryMainPointItem)m_cMainpointBegin, (ReportEntryMainPointItem)value, Id, TableTrackElement.EColumns.MainpointBegin, m_cDb.DbManager);
	}

	public ReportEntryMainPoint MainpointEnd
	{
		get => m_cMainpointEnd;
		set => m_cMainpointEnd = Table.UpdateReferenceIfChanged((ReportEntryMainPointItem)m_cMainpointEnd, (ReportEntryMainPointItem)value, Id, TableTrackElement.EColumns.MainpointEnd, m_cDb.DbManager);
	}

	public double Length
	{
		get => m_dLength;
		set => Table.UpdateAttribute(ref m_dLength, value, Id, TableTrackElement.EColumns.Length, m_cDb.DbManager);
	}

	public int TEIndex
	{
		get => m_iTEIndex;
		set => Table.UpdateAttribute(ref m_iTEIndex, value, Id, TableTrackElement.EColumns.TrackelementIndex, m_cDb.DbManager);
	}

	/// <summary>
	/// Each setter hands the field by ref to UpdateAttribute together with the row id and its
	/// column, so memory and row are updated by one call.
	/// </summary>
	protected void SetSymbol(EElementSymbol a_eValue) => Table.UpdateAttribute(ref m_eElementSymbol, a_eValue, Id, TableTrackElement.EColumns.Symbol, m_cDb.DbManager);
	protected void SetRadius(double a_dValue) => Table.UpdateAttribute(ref m_dRadius, a_dValue, Id, TableTrackElement.EColumns.Radius, m_cDb.DbManager);
	protected void SetSlope(double a_dValue) => Table.UpdateAttribute(ref m_dSlope, a_dValue, Id, TableTrackElement.EColumns.Slope, m_cDb.DbManager);
	protected void SetRadiusBegin(double a_dValue) => Table.UpdateAttribute(ref m_dRadiusBegin, a_dValue, Id, TableTrackElement.EColumns.RadiusBegin, m_cDb.DbManager);
	protected void SetTangentLengthB(double a_dValue) => Table.UpdateAttribute(ref m_dTangentLengthB, a_dValue, Id, TableTrackElement.EColumns.TangentLengthBegin, m_cDb.DbManager);
	protected void SetHeightBegin(double a_dValue) => Table.UpdateAttribute(ref m_dHeightBegin, a_dValue, Id, TableTrackElement.EColumns.HeightBegin, m_cDb.DbManager);
	protected void SetCantValue(double a_dValue) => Table.UpdateAttribute(ref m_dCantValue, a_dValue, Id, TableTrackElement.EColumns.CantValue, m_cDb.DbManager);
	protected void SetRampRatio(double a_dValue) => Table.UpdateAttribute(ref m_dRampRatio, a_dValue, Id, TableTrackElement.EColumns.RampRatio, m_cDb.DbManager);
	protected void SetElementType(EElementType a_eValue) => Table.UpdateAttribute(ref m_eElementType, a_eValue, Id, TableTrackElement.EColumns.ElementType, m_cDb.DbManager);
	protected void SetRoundingTypeB(VertAlignRoundingType a_eValue) => Table.UpdateAttribute(ref m_eRoundingTypeB, a_eValue, Id, TableTrackElement.EColumns.RoundingTypeBegin, m_cDb.DbManager);

	/// <summary>
	/// Stores all values and inserts them as a new row; Id is the new row's id.
	/// </summary>
	protected void Init(ReportEntryMainPoint a_cMainpointBegin, ReportEntryMainPoint a_cMainpointEnd,
		double a_dLength, EElementSymbol a_eElementSymbol, double a_dRadius,
		double a_dSlope, double a_dCantValue,
		double a_dRampRatio, double a_dRadiusBegin, double a_dTangentLengthB, double a_dHeightBegin,
		EElementType a_eElementType, VertAlignRoundingType a_eRoundingTypeB,
		int a_iTEIndex, Qualityreport a_cQualityReport)
	{
		// Reset first, so a failed insert leaves Id at the default rather than at an earlier row's
		// id. The fields below are still assigned even when the insert throws.
		Id = DbMisc.DefaultId;
		m_cMainpointBegin = a_cMainpointBegin;
		m_cMainpointEnd = a_cMainpointEnd;
		m_dLength = a_dLength;
		m_eElementSymbol = a_eElementSymbol;
		m_dRadius = a_dRadius;
		m_dSlope = a_dSlope;
		m_dCantValue = a_dCantValue;
		m_dRampRatio = a_dRampRatio;
		m_dRadiusBegin = a_dRadiusBegin;
		m_dTangentLengthB = a_dTangentLengthB;
		m_dHeightBegin = a_dHeightBegin;
		m_eElementType = a_eElementType;
		m_eRoundingTypeB = a_eRoundingTypeB;
		m_iTEIndex = a_iTEIndex;
		m_cQualityReport = a_cQualityReport;

		try
		{
			using (DbCommand cmd = m_cDb.DbManager.Open(true))
			{
				// Insert and id lookup run as one command, so ExecuteScalar returns the new row's
				// id. The command is opened and closed in this method.
				cmd.CommandText = Table.DefaultInsertQuery + " SELECT last_insert_rowid();";
				// Id goes in as null. The real id is only known from last_insert_rowid below.
				TableBase<TableTrackElement.EColumns>.AddStringParameter(cmd, TableTrackElement.EColumns.Id, null);
				TableBase<TableTrackElement.EColumns>.AddObjectParameter(cmd, TableTrackElement.EColumns.MainpointBegin, a_cMainpointBegin);
				TableBase<TableTrackElement.EColumns>.AddObjectParameter(cmd, TableTrackElement.EColumns.MainpointEnd, a_cMainpointEnd);
				TableBase<TableTrackElement.EColumns>.AddObjectParameter(cmd, TableTrackElement.EColumns.QualityReport, a_cQualityReport);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.TrackelementIndex, a_iTEIndex);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.Length, a_dLength);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.Symbol, a_eElementSymbol);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.Radius, a_dRadius);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.RadiusBegin, a_dRadiusBegin);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.CantValue, a_dCantValue);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.RampRatio, a_dRampRatio);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.Slope, a_dSlope);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.TangentLengthBegin, a_dTangentLengthB);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.HeightBegin, a_dHeightBegin);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.ElementType, a_eElementType);
				TableBase<TableTrackElement.EColumns>.AddParameterValue(cmd, TableTrackElement.EColumns.RoundingTypeBegin, a_eRoundingTypeB);
				TableBase<TableTrackElement.EColumns>.AddStringParameter(cmd, TableTrackElement.EColumns.Misc, null);
				Table.CheckParameters(cmd);
				// The scalar comes back as a boxed long. It must be unboxed as long before
				// narrowing, because unboxing it straight to int throws InvalidCastException.
				Id = (int)(long)cmd.ExecuteScalar();
			}
		}
		catch
		{
			// Flags the manager for rollback and rethrows, so callers still see the failure. Close
			// in finally runs on both paths.
			m_cDb.DbManager.RollBack = true;
			throw;
		}
		finally
		{
			m_cDb.DbManager.Close();
		}
	}

	internal void InitFromDb(int a_iId)
	{
		Table.ReadEntryById(m_cDb.DbManager, a_iId, LoadFromReader);
	}

	internal void LoadFromReader(DbDataReader a_cReader)
	{
		var cReader = new DbReaderHelper<TableTrackElement.EColumns>(a_cReader, Table);
		Id = cReader.GetInteger(TableTrackElement.EColumns.Id);
		// Each main point is loaded again by its stored id through
		// ReportEntryMainPointItem.LoadById.
		m_cMainpointBegin = cReader.GetObject<ReportEntryMainPoint>(TableTrackElement.EColumns.MainpointBegin, x => ReportEntryMainPointItem.LoadById(m_cDb, x));
		m_cMainpointEnd = cReader.GetObject<ReportEntryMainPoint>(TableTrackElement.EColumns.MainpointEnd, x => ReportEntryMainPointItem.LoadById(m_cDb, x));
		// Absent column values fall back to the same defaults as the field initializers: 0 for the
		// index, NaN for doubles, Unknown or NONE for enums.
		m_iTEIndex = cReader.GetOptional(TableTrackElement.EColumns.TrackelementIndex, 0);
		m_dLength = cReader.GetOptional(TableTrackElement.EColumns.Length, double.NaN);
		m_eElementSymbol = cReader.GetOptional(TableTrackElement.EColumns.Symbol, EElementSymbol.Unknown);
		m_dRadius = cReader.GetOptional(TableTrackElement.EColumns.Radius, double.NaN);
		m_dRadiusBegin = cReader.GetOptional(TableTrackElement.EColumns.RadiusBegin, double.NaN);
		m_dCantValue = cReader.GetOptional(TableTrackElement.EColumns.CantValue, double.NaN);
		m_dRampRatio = cReader.GetOptional(TableTrackElement.EColumns.RampRatio, double.NaN);
		m_dSlope = cReader.GetOptional(TableTrackElement.EColumns.Slope, double.NaN);
		m_dTangentLengthB = cReader.GetOptional(TableTrackElement.EColumns.TangentLengthBegin, double.NaN);
		m_dHeightBegin = cReader.GetOptional(TableTrackElement.EColumns.HeightBegin, double.NaN);
		m_eElementType = cReader.GetOptional(TableTrackElement.EColumns.ElementType, EElementType.Unknown);
		m_eRoundingTypeB = cReader.GetOptional(TableTrackElement.EColumns.RoundingTypeBegin, VertAlignRoundingType.NONE);
	}

	public void Delete()
	{
		try
		{
			using (DbCommand cmd = m_cDb.DbManager.Open(true))
			{
				Table.DeleteEntryWithId(cmd, Id);
			}
		}
		catch
		{
			m_cDb.DbManager.RollBack = true;
			throw;
		}
		finally
		{
			m_cDb.DbManager.Close();
		}
		// Runs only after a successful delete. When the delete throws, Id keeps the old row's id.
		Id = DbMisc.DefaultId;
	}

	/// <summary>
	/// Compares the values every element kind has: length and index.
	/// </summary>
	protected bool HasEqualValues(ITrackElementBase a_cOther)
	{
		// Equality uses ==, so a NaN Length never equals anything. Two elements whose length was
		// never set compare unequal even to copies of themselves.
		return a_cOther != null && Length == a_cOther.Length && TEIndex == a_cOther.TEIndex;
	}

	/// <summary>
	/// The hash is the row id, which changes in Init, LoadFromReader and Delete. An element kept in
	/// a hashed collection across those calls can no longer be found.
	/// </summary>
	public override int GetHashCode() => Id;

	/// <summary>
	/// The horizontal, vertical and cant elements that begin or end at this main point.
	/// </summary>
	internal static List<ITrackElementBase> GetAllByMainpoints(DatabaseContext? a_cDb, ReportEntryMainPoint a_cMainPoint)
	{
		var lstElements = new List<ITrackElementBase>();
		// The list holds horizontal elements first, then vertical, then cant. Nothing is removed,
		// so an element appears once for each time its loader returns it.
		lstElements.AddRange(DbHorizontalTrackElement.LoadByMainPoint(a_cDb, a_cMainPoint));
		lstElements.AddRange(DbVerticalTrackElement.LoadByMainPoint(a_cDb, a_cMainPoint));
		lstElements.AddRange(DbCantTrackElement.LoadByMainPoint(a_cDb, a_cMainPoint));
		return lstElements;
	}
}
