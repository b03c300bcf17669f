/*
 * Describes a recorded measure line by name, timestamp, completion and survey type. IsSame
 * compares two infos by value, and MatchesMeasureLine links an info to a stored MeasureLine by id.
 * MeasureLineInfoImpl is built from explicit values or copied from another info.
 */
using System;
using AlneLor;
using AlneLor.Data.CylenixIms;

namespace AlneLor.Data.CylenixIms.Info {
  public abstract class MeasureLineInfo {
    public abstract string Name { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract bool IsComplete { get; }

    public abstract ImsSurveyType SurveyType { get; }

    internal abstract bool MatchesMeasureLine(MeasureLine line);

    /// <summary>
    /// Names are compared with ordinal string Equals, and timestamps must be exactly equal. This
    /// instance's Name must be non-null, since Equals is called on it.
    /// </summary>
    public bool IsSame(MeasureLineInfo mlInfo) {
      return Name.Equals(mlInfo.Name) && Timestamp == mlInfo.Timestamp;
    }
  }
}

internal class MeasureLineInfoImpl : global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo {
  private ImsSurveyType _surveyType;
  private string _name;
  private DateTime _timestamp;
  private int _measureLineId;
  /// <summary>
  /// Starts as true, so infos made by the copy constructor always report complete.
  /// </summary>
  private bool _isComplete = true;

  /// <summary>
  /// Copies only Name and Timestamp, plus the id when the source is a MeasureLineInfoImpl.
  /// IsComplete stays true and SurveyType keeps its default, whatever the source holds.
  /// </summary>
  internal MeasureLineInfoImpl(global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo info) {
    Name = info.Name;
    Timestamp = info.Timestamp;
    if (info is MeasureLineInfoImpl impl) {
      MeasureLineId = impl.MeasureLineId;
    }
  }

  internal MeasureLineInfoImpl(string name, DateTime timestamp, bool isComplete, ImsSurveyType surveyType, int measureLineId) {
    Name = name;
    Timestamp = timestamp;
    MeasureLineId = measureLineId;
    _isComplete = isComplete;
    _surveyType = surveyType;
  }

  public override string Name { get { return _name; } set { _name = value; } }

  public override DateTime Timestamp { get { return _timestamp; } set { _timestamp = value; } }

  public override ImsSurveyType SurveyType { get { return _surveyType; } }

  public override bool IsComplete { get { return _isComplete; } }

  internal int MeasureLineId { get { return _measureLineId; } set { _measureLineId = value; } }

  internal override bool MatchesMeasureLine(MeasureLine line) {
    IIdentifiable identifiable = line as IIdentifiable;
    return identifiable != null && identifiable.Id == MeasureLineId;
  }
}
