/*
 * Maps a vertical track element onto its database table and exposes it through the
 * TrackElementVertical interface. The element holds a slope plus a radius, tangent length, height
 * and rounding type at its begin. An element is built either by the constructor and Init, or by
 * the static loaders, which call InitFromDb for one id or FromReader for each row returned by
 * DbMisc.ReadListInTransaction. Each list loader configures one select command on a new
 * TableTrackElementVertical, filtered on a single id column. Every property reads a base field and
 * writes through a base setter method.
 */
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

// Höhenlement
/// <inheritdoc cref="DbTrackElementBase" />
internal class DbVerticalTrackElement : DbTrackElementBase, TrackElementVertical
{
	/// <summary>
	/// Per-instance table object; the static loaders cannot use it and create their own.
	/// </summary>
	private readonly TableTrackElementVertical m_tableSectionVertical = new TableTrackElementVertical();
	public override TableTrackElement Table => m_tableSectionVertical;
	
	public override EElementClass ElementClass => EElementClass.Vertical;
	public double RadiusBegin
	{
		get => m_dRadiusBegin;
		set => SetRadiusBegin(value);
	}
	public double Slope
	{
		get => m_dSlope;
		set => SetSlope(value);
	}
	public double TangentLengthBegin
	{
		get => m_dTangentLengthB;
		set => SetTangentLengthB(value);
	}
	public double HeightBegin
	{
		get => m_dHeightBegin;
		set => SetHeightBegin(value);
	}
	public VertAlignRoundingType RoundingTypeBegin
	{
		get => m_eRoundingTypeB;
		set => SetRoundingTypeB(value);
	}

	public DbVerticalTrackElement(DatabaseContext? a_cActiveDrawingObjects) : base(a_cActiveDrawingObjects) { }

	public void Init(
		ReportEntryMainPoint a_cMainpointBegin,
		ReportEntryMainPoint a_cMainpointEnd,
		double a_dBeginStation,
		double a_dSlope,
		double a_dRadiusBegin,
		double a_dTangentLengthB,
		double a_dHeightBegin,
		VertAlignRoundingType a_eRoundingTypeB,
		int a_iQualityReportId,
		Qualityreport a_cQualityReport)
	{
		// Passes Unknown symbol and NaN radius for the horizontal-only values. Of the six value
		// slots after them, the first carries the slope, the second and third stay NaN, and the
		// last three take the begin radius, tangent length and height. The type stays Unknown,
		// while the begin rounding type is passed through.
		Init(
			a_cMainpointBegin, a_cMainpointEnd,
			a_dBeginStation, EElementSymbol.Unknown, double.NaN,
			a_dSlope, double.NaN,
			double.NaN, a_dRadiusBegin, a_dTangentLengthB, a_dHeightBegin,
			EElementType.Unknown, a_eRoundingTypeB,
			a_iQualityReportId, a_cQualityReport);
	}

	internal static TrackElementVertical LoadFromDb(DatabaseContext? hBaseForm, int a_iId)
	{
		DbVerticalTrackElement cElement = new DbVerticalTrackElement(hBaseForm);
		cElement.InitFromDb(a_iId);
		return cElement;
	}
	internal static TrackElementVertical FromReader(DatabaseContext? hBaseForm, DbDataReader a_cReader)
	{
		DbVerticalTrackElement cElement = new DbVerticalTrackElement(hBaseForm);
		cElement.LoadFromReader(a_cReader);
		return cElement;
	}
	public static List<TrackElementVertical>? LoadByQualityReport(DatabaseContext? hBaseForm, Qualityreport? a_cQualityReport)
	{
		// Returns null rather than an empty list, so callers must check; the main point loaders
		// have no such branch.
		if (a_cQualityReport is null)
			return null;
		
		int iQualityReportId = DbMisc.GetObjectId(a_cQualityReport);
		TableTrackElementVertical cTable = new TableTrackElementVertical();

		// The lambda only sets up the select on the captured table and id; each returned row
		// becomes an element through FromReader.
		return DbMisc.ReadListInTransaction<TrackElementVertical>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.QualityReport, iQualityReportId);
		}, FromReader);
	}

	public static List<TrackElementVertical> LoadByMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{
		List<TrackElementVertical> lstElement = new List<TrackElementVertical>();
		// End matches are appended after begin matches without removing duplicates. For example,
		// if a point begins two elements and ends one, the list has three entries with the two
		// begin matches first. An element that starts and ends at the same point appears twice.
		lstElement.AddRange(LoadByBeginMainPoint(hBaseForm, a_cMainPoint));
		lstElement.AddRange(LoadByEndMainPoint(hBaseForm, a_cMainPoint));
		return lstElement;
	}

	public static List<TrackElementVertical> LoadByBeginMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{			
		int iId = DbMisc.GetObjectId(a_cMainPoint);
		TableTrackElementVertical cTable = new TableTrackElementVertical();
		return DbMisc.ReadListInTransaction<TrackElementVertical>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointBegin, iId);
		}, FromReader);
	}

	public static List<TrackElementVertical> LoadByEndMainPoint(DatabaseContext? hBaseForm, ReportEntryMainPoint? a_cMainPoint)
	{
		int iId = DbMisc.GetObjectId(a_cMainPoint);
		TableTrackElementVertical cTable = new TableTrackElementVertical();
		return DbMisc.ReadListInTransaction<TrackElementVertical>(hBaseForm, a_cDbCmd =>
		{
			cTable.ApplySelectFromWhereIdIsCommand(a_cDbCmd, TableTrackElement.EColumns.MainpointEnd, iId);
		}, FromReader);
	}
	
	/// <summary>
	/// Creates the vertical table's schema using the caller's command; a throwaway table object
	/// supplies the definition.
	/// </summary>
	public static void CreateTable4(DbCommand a_cDbCmd)
	{
		TableTrackElementVertical cTable = new TableTrackElementVertical();
		cTable.CreateTable(a_cDbCmd);
	}

	public override bool Equals(object? a_cO)
	{
		if (a_cO is null)
			return false;
		// The runtime types must match exactly, and after that check the cast cannot fail.
		// Equality then rests on Id alone, so differing slopes or heights are ignored here.
		if (!(GetType().Equals(a_cO.GetType())))
			return false;
		return Id == ((DbVerticalTrackElement) a_cO).Id;
	}

	public bool HasEqualValues(TrackElementVertical cToCompareTo)
	{
		// Adds the four vertical values to the base comparison. Because == is false for NaN,
		// elements whose begin radius is NaN on both sides still compare as unequal.
		return base.HasEqualValues(cToCompareTo)
			&& RadiusBegin == cToCompareTo.RadiusBegin
			&& Slope == cToCompareTo.Slope
			&& TangentLengthBegin == cToCompareTo.TangentLengthBegin
			&& HeightBegin == cToCompareTo.HeightBegin;
	}
}
