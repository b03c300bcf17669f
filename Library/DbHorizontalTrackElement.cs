/*
 * Maps a horizontal track element onto its database table and exposes it through the
 * TrackElementHorizontal interface. An element is built either by the constructor followed by
 * Init, or by the static loaders, which fill a new instance through InitFromDb for one id or
 * through FromReader for each result row. Every list loader sets up one select command on a fresh
 * TableTrackElementHorizontal and lets DbMisc.ReadListInTransaction map the rows with FromReader.
 * Symbol and Radius read base fields but write through base setter methods.
 */
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

// Strecklement
/// <inheritdoc cref="DbTrackElementBase" />
internal class DbHorizontalTrackElement : DbTrackElementBase, TrackElementHorizontal
{
	/// <summary>
	/// Each element owns its own table object; the static loaders have no instance to reach it, so
	/// they build their own.
	/// </summary>
	private readonly TableTrackElementHorizontal m_tableSectionHorizontal = new TableTrackElementHorizontal();
	public override TableTrackElement Table => m_tableSectionHorizontal;

	public override EElementClass ElementClass => EElementClass.Horizontal;
	public EElementSymbol Symbol
	{
		get => m_eElementSymbol;
		set => SetSymbol(value);
	}
	public double Radius
	{
		get => m_dRadius;
		set => SetRadius(value);
	}

	public DbHorizontalTrackElement(DatabaseContext? a_cActiveDrawingObjects) : base(a_cActiveDrawingObjects) { }

	public void Init(	ReportEntryMainPoint a_cMainpointBegin,
		ReportEntryMainPoint a_cMainpointEnd,
		double a_dBeginStation,
		EElementSymbol a_eElementSymbol,
		double a_dRadius,
		int a_iQualityReportId,
		Qualityreport a_cQualityReport)
	{
		// Forwards to the base Init with NaN in the six value slots after the radius and with
		// Unknown type and NONE rounding, since a horizontal element carries only a symbol and a
		// radius.
		Init(
			a_cMainpointBegin, a_cMainpointEnd,
			a_dBeginStation, a_eElementSymbol, a_dRadius,
			double.NaN, double.NaN,
			double.NaN, double.NaN,
			double.NaN, double.NaN,
			EElementType.Unknown, VertAlignRoundingType.NONE,
			a_iQualityReportId, a_cQualityReport);
	}

	internal static TrackElementHorizontal LoadFromDb(DatabaseContext? hBaseForm, int a_iId)
	{
		DbHorizontalTrackElement cElement = new DbHorizontalTrackElement(hBaseForm);
		cElement.InitFromDb(a_iId);
		return cElement;
	}
	internal static TrackElementHorizontal FromReader(DatabaseContext? hBaseForm, DbDataReader a_cReader)
	{
		DbHorizontalTrackElement cElement = new DbHorizontalTrackElement(hBaseForm);
		cElement.LoadFromReader(a_cReader);
		return cElement;
	}
	public static List<TrackElementHorizontal>? LoadByQualityReport(DatabaseContext? hBaseForm, Qualityreport? a_cQualityReport)
	{
		// A null report yields null rather than an empty list, while LoadByMainPoint always
		// returns a list of its own.
		if (a_cQualityReport is null)
			return null;
		
		int iQualityReportId = DbMisc.GetObjectId(a_cQualityReport);
		TableTrackElementHorizontal cTable = new TableTrackElementHorizontal();

		// The lambda only configures the command with the captured table and id; FromReader turns
		// each returned row into an element.
		return DbMisc.ReadListInTransaction<TrackElementHorizontal>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.QualityReport, iQualityReportId);
		}, FromReader);
	}

	public static List<TrackElementHorizontal> LoadByMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{
		List<TrackElementHorizontal> lstElement = new List<TrackElementHorizontal>();
		// Begin matches come first, then end matches; an element whose begin and end are both this
		// point appears twice, as two separate objects.
		lstElement.AddRange(LoadByBeginMainPoint(hBaseForm, a_cMainPoint));
		lstElement.AddRange(LoadByEndMainPoint(hBaseForm, a_cMainPoint));
		return lstElement;
	}

	public static List<TrackElementHorizontal> LoadByBeginMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{			
		int iId = DbMisc.GetObjectId(a_cMainPoint);
		TableTrackElementHorizontal cTable = new TableTrackElementHorizontal();
		return DbMisc.ReadListInTransaction<TrackElementHorizontal>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointBegin, iId);
		}, FromReader);
	}

	public static List<TrackElementHorizontal> LoadByEndMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{
		int iId = DbMisc.GetObjectId(a_cMainPoint);
		TableTrackElementHorizontal cTable = new TableTrackElementHorizontal();
		return DbMisc.ReadListInTransaction<TrackElementHorizontal>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointEnd, iId);
		}, FromReader);
	}

	public static void CreateTable3(DbCommand a_cDbCmd)
	{
		TableTrackElementHorizontal cTable = new TableTrackElementHorizontal();
		cTable.CreateTable(a_cDbCmd);
	}

	public override bool Equals(object? a_cO)
	{
		if (a_cO is null)
			return false;
		// The runtime types must match exactly, so a derived instance never equals this one even
		// with the same Id; after this check the cast below cannot fail.
		if (!(GetType().Equals(a_cO.GetType())))
			return false;
		return Id == ((DbHorizontalTrackElement) a_cO).Id;
	}

	public bool HasEqualValues(TrackElementHorizontal cToCompareTo)
	{
		// Unlike Equals, this compares stored values rather than Id; because == on doubles is
		// false for NaN, two elements that both have a NaN radius are reported as different.
		return base.HasEqualValues(cToCompareTo)
			&& Symbol == cToCompareTo.Symbol
			&& Radius == cToCompareTo.Radius;
	}
}
