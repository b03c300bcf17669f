/*
 * Loads, creates and compares cant track elements held as rows of the cant element table. Init
 * passes the cant values to the base Init and fills the fields a cant element does not use.
 * LoadFromDb and FromReader build an element from an id or from a reader row. The list loaders
 * select rows by quality report or by main point, each inside a transaction. HasEqualValues adds
 * cant value, ramp ratio and type to the base comparison.
 */
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

/// <inheritdoc cref="DbTrackElementBase" />
internal class DbCantTrackElement : DbTrackElementBase, TrackElementCant
{
	/// <summary>
	/// Each element holds its own table object and returns it through Table.
	/// </summary>
	private readonly TableTrackElementCant m_tableSectionCant = new TableTrackElementCant();
	public override TableTrackElement Table => m_tableSectionCant;

	public override EElementClass ElementClass => EElementClass.Cant;
	public double CantValue
	{
		get => m_dCantValue;
		set => SetCantValue(value);
	}
	public double RampRatio
	{
		get => m_dRampRatio;
		set => SetRampRatio(value);
	}
	public EElementType Type
	{
		get => m_eElementType;
		set => SetElementType(value);
	}

	public DbCantTrackElement(DatabaseContext? a_cDb) : base(a_cDb) { }

	/// <summary>
	/// Cant elements carry no symbol, radii, slope, tangent or height: those are stored as NaN or
	/// Unknown, with rounding NONE.
	/// </summary>
	public void Init(ReportEntryMainPoint a_cMainpointBegin, ReportEntryMainPoint a_cMainpointEnd, double a_dLength,
		double a_dCantValue, double a_dRampRatio, EElementType a_eType, int a_iTEIndex, Qualityreport a_cQualityReport)
	{
		Init(
			a_cMainpointBegin, a_cMainpointEnd,
			a_dLength, EElementSymbol.Unknown, double.NaN,
			double.NaN, a_dCantValue,
			a_dRampRatio, double.NaN, double.NaN, double.NaN,
			a_eType, VertAlignRoundingType.NONE,
			a_iTEIndex, a_cQualityReport);
	}

	internal static TrackElementCant LoadFromDb(DatabaseContext? a_cDb, int a_iId)
	{
		DbCantTrackElement cElement = new DbCantTrackElement(a_cDb);
		cElement.InitFromDb(a_iId);
		return cElement;
	}

	internal static TrackElementCant FromReader(DatabaseContext? a_cDb, DbDataReader a_cReader)
	{
		DbCantTrackElement cElement = new DbCantTrackElement(a_cDb);
		cElement.LoadFromReader(a_cReader);
		return cElement;
	}

	/// <summary>
	/// A null quality report gives null rather than an empty list, so callers must check for null.
	/// </summary>
	public static List<TrackElementCant>? LoadByQualityReport(DatabaseContext? a_cDb, Qualityreport? a_cQualityReport)
	{
		if (a_cQualityReport is null)
			return null;
		int iQualityReportId = DbMisc.GetObjectId(a_cQualityReport);
		TableTrackElementCant cTable = new TableTrackElementCant();
		return DbMisc.ReadListInTransaction<TrackElementCant>(a_cDb, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.QualityReport, iQualityReportId);
		}, FromReader);
	}

	/// <summary>
	/// Begin matches come first, then end matches.
	/// </summary>
	public static List<TrackElementCant> LoadByMainPoint(DatabaseContext? a_cDb, ReportEntryMainPoint? a_cMainPoint)
	{
		int iId = DbMisc.GetObjectId(a_cMainPoint);
		TableTrackElementCant cTable = new TableTrackElementCant();
		var lstElement = new List<TrackElementCant>();
		// The two reads run in separate transactions. An element whose begin and end are the same
		// main point is returned twice, once from each read.
		lstElement.AddRange(DbMisc.ReadListInTransaction<TrackElementCant>(a_cDb, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointBegin, iId);
		}, FromReader));
		lstElement.AddRange(DbMisc.ReadListInTransaction<TrackElementCant>(a_cDb, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointEnd, iId);
		}, FromReader));
		return lstElement;
	}

	/// <summary>
	/// The values are compared exactly, with no tolerance, so two ramp ratios that differ only by
	/// rounding count as different.
	/// </summary>
	public bool HasEqualValues(TrackElementCant cToCompareTo)
	{
		return base.HasEqualValues(cToCompareTo)
			&& CantValue == cToCompareTo.CantValue
			&& RampRatio == cToCompareTo.RampRatio
			&& Type == cToCompareTo.Type;
	}
}
