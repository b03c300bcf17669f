/*
 * Holds a job's name and its measure lines, split into a kept list and a removed list. JobInfoImpl
 * also keeps the job's numeric id. A new info starts with two empty lists. The copy constructor
 * rebuilds both lists from another info and can move unfinished lines aside. MatchesJob links the
 * info back to a live Job by that id.
 */
using System.Collections.Generic;
using AlneLor.Data.CylenixIms;

namespace AlneLor.Data.CylenixIms.Info {
  public abstract class JobInfo {
    public abstract string Name { get; set; }

    public abstract List<MeasureLineInfo> MeasureLineList { get; set; }

    internal abstract bool MatchesJob(Job job);

    public abstract List<MeasureLineInfo> RemovedMeasureLines { get; set; }
  }
}

internal class JobInfoImpl : global::AlneLor.Data.CylenixIms.Info.JobInfo {
  private string _name;
  private List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo> _measureLineList;
  private List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo> _removedMeasureLines;
  private int _jobId;

  internal JobInfoImpl(string name, int jobId) {
    JobId = jobId;
    Name = name;
    MeasureLineList = new List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo>();
    RemovedMeasureLines = new List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo>();
  }

  /// <summary>
  /// Each source line is re-created as a MeasureLineInfoImpl and put into exactly one list. With
  /// onlyFinished false, all lines are kept. With it true, lines that IsInfoFinished rejects go to
  /// RemovedMeasureLines. For example, three lines with two finished give two kept and one removed.
  /// The source's own RemovedMeasureLines are not carried over.
  /// </summary>
  internal JobInfoImpl(global::AlneLor.Data.CylenixIms.Info.JobInfo info, bool onlyFinished) {
    Name = info.Name;
    MeasureLineList = new List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo>();
    RemovedMeasureLines = new List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo>();
    // Only a JobInfoImpl carries an id, so for any other JobInfo the JobId stays 0.
    JobInfoImpl impl = info as JobInfoImpl;
    if (impl != null) {
      JobId = impl.JobId;
    }

    foreach (global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo lineInfo in info.MeasureLineList) {
      if ((!onlyFinished) || MeasureLineFilter.IsInfoFinished(lineInfo)) {
        MeasureLineList.Add(new MeasureLineInfoImpl(lineInfo));
        continue;
      }

      RemovedMeasureLines.Add(new MeasureLineInfoImpl(lineInfo));
    }
  }

  public override string Name { get { return _name; } set { _name = value; } }

  public override List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo> MeasureLineList { get { return _measureLineList; } set { _measureLineList = value; } }

  public override List<global::AlneLor.Data.CylenixIms.Info.MeasureLineInfo> RemovedMeasureLines { get { return _removedMeasureLines; } set { _removedMeasureLines = value; } }

  /// <summary>
  /// Returns false when the job is not IIdentifiable; otherwise it returns true only if the job's
  /// Id equals JobId.
  /// </summary>
  internal override bool MatchesJob(global::AlneLor.Data.CylenixIms.Job job) {
    IIdentifiable identifiable = job as IIdentifiable;
    return identifiable != null && identifiable.Id == JobId;
  }

  internal int JobId { get { return _jobId; } set { _jobId = value; } }
}
