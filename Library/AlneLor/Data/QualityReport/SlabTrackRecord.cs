/*
 * Abstract per-point row of a slab-track quality report: each record carries one point's
 * identifiers, measured and reference coordinates for the track axis and both rails, derived
 * differences, cant and gauge, versines for four chords, twist, gauge change and rail corrections.
 * The class has no fields; every value sits behind abstract accessors, so subclasses decide how it
 * is stored and deleted. The concrete Init(SlabTrack, SlabTrackRecord) copies every property of
 * one record into this one for a given SlabTrack. Two helpers flip stored differences according to
 * the SignOfDifferences setting that SlabTrack also exposes.
 */
using System;

namespace AlneLor.Data.QualityReport
{
  public abstract class SlabTrackRecord
  {
    /// <summary>
    /// Declared first here, but StationName is the last argument of the positional Init.
    /// </summary>
    public abstract String StationName { get; set; }

    public abstract String PointName { get; set; }

    public abstract String Code { get; set; }

    public abstract double Chainage { get; set; }

    /// <summary>
    /// Chainage and GlobalChainage are separate stored values; nothing in this class derives one
    /// from the other.
    /// </summary>
    public abstract double GlobalChainage { get; set; }

    public abstract SlabTrackPointStatus PointStatus { get; set; }

    /// <summary>
    /// Integer level that groups records; SlabTrack.GetRecords and SlabTrack.DeleteRecords take the
    /// same kind of value as their argument.
    /// </summary>
    public abstract int CorrectionLevel { get; set; }

    public abstract String MastNumber { get; set; }

    public abstract String SleeperNumber { get; set; }

    /// <summary>
    /// Measured coordinates come in three triples: axis (its elevation is named Gradient), left
    /// rail and right rail; the Ref properties below mirror the same nine values.
    /// </summary>
    public abstract double MeasEastingAxis { get; set; }

    public abstract double MeasNorthingAxis { get; set; }

    public abstract double MeasElevationGradient { get; set; }

    public abstract double MeasEastingLeftRail { get; set; }

    public abstract double MeasNorthingLeftRail { get; set; }

    public abstract double MeasElevationLeftRail { get; set; }

    public abstract double MeasEastingRightRail { get; set; }

    public abstract double MeasNorthingRightRail { get; set; }

    public abstract double MeasElevationRightRail { get; set; }
    
    /// <summary>
    /// Reference counterparts of the nine measured coordinates; in the positional Init they come
    /// after the correction values, not next to the measured ones, so match arguments with care.
    /// </summary>
    public abstract double RefEastingAxis { get; set; }

    public abstract double RefNorthingAxis { get; set; }

    public abstract double RefElevationGradient { get; set; }

    public abstract double RefEastingLeftRail { get; set; }

    public abstract double RefNorthingLeftRail { get; set; }

    public abstract double RefElevationLeftRail { get; set; }

    public abstract double RefEastingRightRail { get; set; }

    public abstract double RefNorthingRightRail { get; set; }

    public abstract double RefElevationRightRail { get; set; }

    /// <summary>
    /// Height and position each have their own Side value, so the two can name different sides.
    /// </summary>
    public abstract Side HeightRefSide { get; set; }

    public abstract Side PositionRefSide { get; set; }

    public abstract double TrackAzimuth { get; set; }

    /// <summary>
    /// Only DeltaHeightGradient and DeltaLateralAxis get sign helpers below; the rail lateral
    /// deltas are always read as stored.
    /// </summary>
    public abstract double DeltaHeightGradient { get; set; }

    public abstract double DeltaLateralLeftRail { get; set; }

    public abstract double DeltaLateralAxis { get; set; }

    public abstract double DeltaLateralRightRail { get; set; }

    public abstract double RefCant { get; set; }

    public abstract double MeasCant { get; set; }

    /// <summary>
    /// MeasGauge is declared before RefGauge, but the positional Init takes refGauge before
    /// measGauge; both are double, so a swapped argument still compiles without warning.
    /// </summary>
    public abstract double MeasGauge { get; set; }

    public abstract double RefGauge { get; set; }

    /// <summary>
    /// Each of the four chord blocks (short and long, vertical and horizontal) holds a proof point
    /// name plus reference and measured versines for a centre line and for each rail; vertical
    /// blocks use the gradient line, horizontal blocks the axis.
    /// </summary>
    public abstract String ProofPointNameShortVertChord { get; set; }

    public abstract double RefVersineGradientShortVertChord { get; set; }

    public abstract double MeasVersineGradientShortVertChord { get; set; }

    public abstract double RefVersineLeftRailShortVertChord { get; set; }

    public abstract double MeasVersineLeftRailShortVertChord { get; set; }

    public abstract double RefVersineRightRailShortVertChord { get; set; }

    public abstract double MeasVersineRightRailShortVertChord { get; set; }

    public abstract String ProofPointNameLongVertChord { get; set; }

    public abstract double RefVersineGradientLongVertChord { get; set; }

    public abstract double MeasVersineGradientLongVertChord { get; set; }

    public abstract double RefVersineLeftRailLongVertChord { get; set; }

    public abstract double MeasVersineLeftRailLongVertChord { get; set; }

    public abstract double RefVersineRightRailLongVertChord { get; set; }

    public abstract double MeasVersineRightRailLongVertChord { get; set; }

    public abstract String ProofPointNameShortHorChord { get; set; }

    public abstract double RefVersineAxisShortHorChord { get; set; }

    public abstract double MeasVersineAxisShortHorChord { get; set; }

    public abstract double RefVersineLeftRailShortHorChord { get; set; }

    public abstract double MeasVersineLeftRailShortHorChord { get; set; }

    public abstract double RefVersineRightRailShortHorChord { get; set; }

    public abstract double MeasVersineRightRailShortHorChord { get; set; }

    public abstract String ProofPointNameLongHorChord { get; set; }

    public abstract double RefVersineAxisLongHorChord { get; set; }

    public abstract double MeasVersineAxisLongHorChord { get; set; }

    public abstract double RefVersineLeftRailLongHorChord { get; set; }

    public abstract double MeasVersineLeftRailLongHorChord { get; set; }

    public abstract double RefVersineRightRailLongHorChord { get; set; }

    public abstract double MeasVersineRightRailLongHorChord { get; set; }

    /// <summary>
    /// Start and end point names for the four chords, in the same short/long, vertical/horizontal
    /// order as the versine blocks above.
    /// </summary>
    public abstract String PointNameShortVertChordStart { get; set; }

    public abstract String PointNameShortVertChordEnd { get; set; }

    public abstract String PointNameLongVertChordStart { get; set; }

    public abstract String PointNameLongVertChordEnd { get; set; }

    public abstract String PointNameShortHorChordStart { get; set; }

    public abstract String PointNameShortHorChordEnd { get; set; }

    public abstract String PointNameLongHorChordStart { get; set; }

    public abstract String PointNameLongHorChordEnd { get; set; }

    /// <summary>
    /// Twist and gauge change each pair a proof point name with a nominal and an actual value;
    /// their tolerances are SlabTrack.ToleranceTwist and SlabTrack.ToleranceGaugeChange.
    /// </summary>
    public abstract String ProofPointNameTwist { get; set; }

    public abstract double NominalTwist { get; set; }

    public abstract double ActualTwist { get; set; }

    public abstract String ProofPointNameGaugeChange { get; set; }

    public abstract double NominalGaugeChange { get; set; }

    public abstract double ActualGaugeChange { get; set; }

    /// <summary>
    /// Per-rail corrections, lateral and elevation; SlabTrack keeps separate min and max settings
    /// for lateral and height corrections.
    /// </summary>
    public abstract double CorrLateralLeftRail { get; set; }

    public abstract double CorrElevationLeftRail { get; set; }

    public abstract double CorrLateralRightRail { get; set; }

    public abstract double CorrElevationRightRail { get; set; }

    /// <summary>
    /// Sets every property in one positional call that subclasses implement; the parameter order is
    /// not the property order (refGauge before measGauge, reference coordinates and stationName
    /// last), so any caller must follow this signature exactly.
    /// </summary>
    public abstract void Init(SlabTrack slab,
      String pointname,
      String code,
      double chainage,
      double globalChainage,
      SlabTrackPointStatus pointStatus,
      int correctionLevel,
      String mastNumber,
      String sleeperNumber,
      double measEastingAxis,
      double measNorthingAxis,
      double measElevationGradient,
      double measEastingLeftRail,
      double measNorthingLeftRail,
      double measElevationLeftRail,
      double measEastingRightRail,
      double measNorthingRightRail,
      double measElevationRightRail,
      Side heightRefSide,
      Side positionRefSide,
      double trackAzimuth,
      double deltaHeightGradient,
      double deltaLateralLeftRail,
      double deltaLateralAxis,
      double deltaLateralRightRail,
      double refCant,
      double measCant,
      double refGauge,
      double measGauge,
      String proofPointNameShortVertChord,
      double refVersineGradientShortVertChord,
      double measVersineGradientShortVertChord,
      double refVersineLeftRailShortVertChord,
      double measVersineLeftRailShortVertChord,
      double refVersineRightRailShortVertChord,
      double measVersineRightRailShortVertChord,
      String proofPointNameLongVertChord,
      double refVersineGradientLongVertChord,
      double measVersineGradientLongVertChord,
      double refVersineLeftRailLongVertChord,
      double measVersineLeftRailLongVertChord,
      double refVersineRightRailLongVertChord,
      double measVersineRightRailLongVertChord,
      String proofPointNameShortHorChord,
      double refVersineAxisShortHorChord,
      double measVersineAxisShortHorChord,
      double refVersineLeftRailShortHorChord,
      double measVersineLeftRailShortHorChord,
      double refVersineRightRailShortHorChord,
      double measVersineRightRailShortHorChord,
      String proofPointNameLongHorChord,
      double refVersineAxisLongHorChord,
      double measVersineAxisLongHorChord,
      double refVersineLeftRailLongHorChord,
      double measVersineLeftRailLongHorChord,
      double refVersineRightRailLongHorChord,
      double measVersineRightRailLongHorChord,
      String pointNameShortVertChordStart,
      String pointNameShortVertChordEnd,
      String pointNameLongVertChordStart,
      String pointNameLongVertChordEnd,
      String pointNameShortHorChordStart,
      String pointNameShortHorChordEnd,
      String pointNameLongHorChordStart,
      String pointNameLongHorChordEnd,
      String proofPointNameTwist,
      double nominalTwist,
      double actualTwist,
      String proofPointNameGaugeChange,
      double nominalGaugeChange,
      double actualGaugeChange,
      double corrLateralLeftRail,
      double corrElevationLeftRail,
      double corrLateralRightRail,
      double corrElevationRightRail,
      double refEastingAxis,
      double refNorthingAxis,
      double refElevationGradient,
      double refEastingLeftRail,
      double refNorthingLeftRail,
      double refElevationLeftRail,
      double refEastingRightRail,
      double refNorthingRightRail,
      double refElevationRightRail,
      String stationName);

    /// <summary>
    /// SlabTrackRecord auf Basis des übergebenen SlabTrackRecords initialisieren
    /// </summary>
    /// <param name="slab">SlabTrack für das der Record gelten soll</param>
    /// <param name="record">Record mit Inhalt</param>
    public void Init(SlabTrack slab, SlabTrackRecord record)
    {
      // Passes each value of the source record in the abstract Init's parameter order, including
      // the refGauge-before-measGauge swap; the record has no SlabTrack property, so the target
      // slab always comes from the caller. A null record throws NullReferenceException at the
      // first property read.
      Init(slab,
        record.PointName,
        record.Code,
        record.Chainage,
        record.GlobalChainage,
        record.PointStatus,
        record.CorrectionLevel,
        record.MastNumber,
        record.SleeperNumber,
        record.MeasEastingAxis,
        record.MeasNorthingAxis,
        record.MeasElevationGradient,
        record.MeasEastingLeftRail,
        record.MeasNorthingLeftRail,
        record.MeasElevationLeftRail,
        record.MeasEastingRightRail,
        record.MeasNorthingRightRail,
        record.MeasElevationRightRail,
        record.HeightRefSide,
        record.PositionRefSide,
        record.TrackAzimuth,
        record.DeltaHeightGradient,
        record.DeltaLateralLeftRail,
        record.DeltaLateralAxis,
        record.DeltaLateralRightRail,
        record.RefCant,
        record.MeasCant,
        record.RefGauge,
        record.MeasGauge,
        record.ProofPointNameShortVertChord,
        record.RefVersineGradientShortVertChord,
        record.MeasVersineGradientShortVertChord,
        record.RefVersineLeftRailShortVertChord,
        record.MeasVersineLeftRailShortVertChord,
        record.RefVersineRightRailShortVertChord,
        record.MeasVersineRightRailShortVertChord,
        record.ProofPointNameLongVertChord,
        record.RefVersineGradientLongVertChord,
        record.MeasVersineGradientLongVertChord,
        record.RefVersineLeftRailLongVertChord,
        record.MeasVersineLeftRailLongVertChord,
        record.RefVersineRightRailLongVertChord,
        record.MeasVersineRightRailLongVertChord,
        record.ProofPointNameShortHorChord,
        record.RefVersineAxisShortHorChord,
        record.MeasVersineAxisShortHorChord,
        record.RefVersineLeftRailShortHorChord,
        record.MeasVersineLeftRailShortHorChord,
        record.RefVersineRightRailShortHorChord,
        record.MeasVersineRightRailShortHorChord,
        record.ProofPointNameLongHorChord,
        record.RefVersineAxisLongHorChord,
        record.MeasVersineAxisLongHorChord,
        record.RefVersineLeftRailLongHorChord,
        record.MeasVersineLeftRailLongHorChord,
        record.RefVersineRightRailLongHorChord,
        record.MeasVersineRightRailLongHorChord,
        record.PointNameShortVertChordStart,
        record.PointNameShortVertChordEnd,
        record.PointNameLongVertChordStart,
        record.PointNameLongVertChordEnd,
        record.PointNameShortHorChordStart,
        record.PointNameShortHorChordEnd,
        record.PointNameLongHorChordStart,
        record.PointNameLongHorChordEnd,
        record.ProofPointNameTwist,
        record.NominalTwist,
        record.ActualTwist,
        record.ProofPointNameGaugeChange,
        record.NominalGaugeChange,
        record.ActualGaugeChange,
        record.CorrLateralLeftRail,
        record.CorrElevationLeftRail,
        record.CorrLateralRightRail,
        record.CorrElevationRightRail,
        record.RefEastingAxis,
        record.RefNorthingAxis,
        record.RefElevationGradient,
        record.RefEastingLeftRail,
        record.RefNorthingLeftRail,
        record.RefElevationLeftRail,
        record.RefEastingRightRail,
        record.RefNorthingRightRail,
        record.RefElevationRightRail,
        record.StationName);
    }

    /// <summary>
    /// Returns the axis lateral difference in the requested sign convention: RefMinusMeas negates
    /// the stored value, any other SignOfDifferences value returns it unchanged. Example: stored
    /// 0.004 with RefMinusMeas gives -0.004, otherwise 0.004.
    /// </summary>
    public double DeltaLateralAxisSign(SignOfDifferences sign)
    {
      return sign == SignOfDifferences.RefMinusMeas ? -DeltaLateralAxis : DeltaLateralAxis;
    }

    /// <summary>
    /// Same rule for the gradient height difference. Example: stored -0.002 with RefMinusMeas gives
    /// 0.002; any other setting gives -0.002.
    /// </summary>
    public double DeltaHeightGradientSign(SignOfDifferences sign)
    {
      return sign == SignOfDifferences.RefMinusMeas ? -DeltaHeightGradient : DeltaHeightGradient;
    }

    /// <summary>
    /// SlabTrackRecord aus der Datenbank löschen
    /// </summary>
    public abstract void Delete();
  }
}
