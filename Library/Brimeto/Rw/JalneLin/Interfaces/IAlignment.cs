/*
 * Declares an alignment: the files and reference-to-chainage flags it was built from, its
 * precamber records and calculation settings. It also declares methods that transform between
 * alignment coordinates and Cartesian measurements, convert between chainage forms, and report
 * main points, cant, radius and bearing.
 */
using System.Collections.Generic;
using TortaDex;
using IxmeTix.Berechnung;

namespace Brimeto.Rw.JalneLin.Interfaces;

public interface IAlignment
{
	string HorAlignmentFile { get; }

	string HorAlignmentKmFile { get; }

	string CantAlignmentFile { get; }

	bool CantRef2Chainage { get; }

	string VertAlignmentFile { get; }

	bool VertAlignRef2Chainage { get; }

	string GaugeExtensionFile { get; }

	bool GaugeExt2Chainage { get; }

	string PrecamberFile { get; }

	List<IPrecamberRecord> Precamber { get; }

	bool SolutionIsSingular { get; }

	bool ContainsChainageJumps { get; }

	double MaxOffsetValue { get; set; }

	bool IndCalcChainage { get; set; }

	bool CalcPerpendicular2VertAlign { get; set; }

	bool CalcPerpendicular2Cant { get; set; }

	Direction DirRefRail { get; set; }

	Direction ElevRefRail { get; set; }

	TrafoResult InitialTrafoResult { get; }

	CTrasse Axis { get; }

	CTrasse Chainage { get; }

	/// <summary>
	/// Align2Cart takes internal chainage, lateral offset and height. The Cart2Align overloads take
	/// a Measurement, plus either refGauge and incBase or a Parameter.
	/// </summary>
	TrafoResult Align2Cart(double internalChainage, double lateral, double height, double refGauge, double incBase);

	double Bearing(double chainageOnAxis);

	TrafoResult Cart2Align(Measurement m, double refGauge, double incBase);

	TrafoResult Cart2Align(Measurement m, Parameter p);

	/// <summary>
	/// Both bounds are passed by ref, so an implementation may overwrite the caller's start and end
	/// values.
	/// </summary>
	bool GenerateProjectStartAndEnd(ref double startKM, ref double endKM);

	Direction HeightReferenceRail(double chainageOnAxis);

	double GetCant(double chainageOnAxis, Direction direction);

	double Radius(double chainageOnAxis);

	/// <summary>
	/// Global, internal and local chainage are separate forms. Positional queries here take either
	/// internal chainage or chainage on the axis.
	/// </summary>
	double GlobalToInternalChainage(double globalChainage, bool lower);

	double[] GlobalToInternalChainage(double globalChainage);

	double InternalToGlobalChainage(double internalChainage);

	double InternalToLocalChainage(double internalChainage);

	double LocalToInternalChainage(double localStation);

	MainPointList GetMainPoints(CCylenixCalc.ALIGNMENT_TYPE alignmentType);

	CTrasse.ELEMENT_HPTPKT MainPointInformation(CCylenixCalc.ALIGNMENT_TYPE alignmentType, double internalChainage, double range);
}
