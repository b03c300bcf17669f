/*
 * Keeps an in-memory copy of trolley, instrument and weather records from a CylenixDataRepository,
 * and of alignment and reference-track records from DatabaseGeoData, and serves them through
 * IDataSet. LoadEntries fills each list with a fixed placeholder at index 0, followed by the
 * repository rows. The parameterless getters for those lists start new objects from the
 * placeholder, and the id getters read by position from 1. Alignments and reference tracks go into
 * dictionaries keyed by record Id instead. Initialize, Clear and Reset all just call LoadEntries,
 * and one of them must run before any getter, since the caches start out null.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Data.Configuration;
using AlneLor.Data.Cylenix;
using Alignment = AlneLor.Data.Common.Alignment;
using ReferenceTrack = AlneLor.Data.Common.ReferenceTrack;
using Target = AlneLor.Data.Cylenix.Target;
using TrolleyCalibration = AlneLor.Data.Cylenix.Calibration.TrolleyCalibration;

internal class Administration : IDataSet
{
  /// <summary>
  /// Shared with every entry and wrapper built in LoadEntries, and with the calibration records the
  /// getters create.
  /// </summary>
  private DatabaseContext context;

  /// <summary>
  /// Passed to DatabaseGeoData and to every alignment and reference-track wrapper.
  /// </summary>
  private bool administrationMode;

  private CylenixDataRepository repository;

  /// <summary>
  /// Source of the alignment and reference-track records; the repository supplies all the list
  /// caches.
  /// </summary>
  private DatabaseGeoData geoData;

  private List<TrolleyOrientationEntry> trolleyOrientations;

  private List<TargetItem> targets;

  private List<TrolleyEntry> trolleys;

  private List<TribrachEntry> tribrachs;

  private List<ProfilerItem> profilers;

  private List<ImuItem> imus;

  private List<AntennaItem> gnssAntennas;

  private List<RefractionWeather> weathers;

  private List<TotalstationItem> totalstations;

  /// <summary>
  /// Keyed by record Id, unlike the lists, which are addressed by position.
  /// </summary>
  private Dictionary<int, Alignment> alignments;

  private Dictionary<int, ReferenceTrack> referenceTracks;

  public Administration(DatabaseContext context, bool administrationMode, OpenConfiguration config)
  {
    this.administrationMode = administrationMode;
    this.context = context;
    // The constructor only sets up the data sources; every cache stays null until Initialize,
    // Clear or Reset calls LoadEntries.
    repository = new CylenixDataRepository(this.context);
    geoData = new DatabaseGeoData(this.administrationMode, this.context, config);
  }

  public void Initialize()
  {
    Clear();
  }

  private void LoadEntries()
  {
    List<TrolleyOrientation> orientationSource = repository.TrolleyOrientations;
    // A capacity of the row count plus two covers the index-0 placeholder and every row.
    trolleyOrientations = new List<TrolleyOrientationEntry>(orientationSource.Count + 2);
    // Index 0 holds a placeholder with id 0, all sides NONE and order UNDEFINED. The parameterless
    // getter copies it, and the id getter never returns it because ids must be above 0. Each entry
    // is handed the list it lives in.
    trolleyOrientations.Add(new TrolleyOrientationEntry(0, AlneLor.Side.NONE, AlneLor.Side.NONE, AlneLor.Side.NONE, AlneLor.Side.NONE, AlneLor.ChainageOrder.UNDEFINED, trolleyOrientations, context));
    foreach (TrolleyOrientation orientation in orientationSource)
    {
      trolleyOrientations.Add(new TrolleyOrientationEntry(orientation, trolleyOrientations, context));
    }

    List<Trolley> trolleySource = repository.Trolleys;
    trolleys = new List<TrolleyEntry>(trolleySource.Count + 2);
    // Placeholder trolley: id 0, empty name, default tribrach and every numeric field 1e8;
    // repository rows follow from index 1 in repository order.
    trolleys.Add(new TrolleyEntry(0, "", 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, AlneLor.TrolleyTribrach.Default, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, trolleys, context));
    foreach (Trolley trolley in trolleySource)
    {
      trolleys.Add(new TrolleyEntry(trolley, trolleys, context));
    }

    List<Tribrach> tribrachSource = repository.Tribrachs;
    tribrachs = new List<TribrachEntry>(tribrachSource.Count + 2);
    tribrachs.Add(new TribrachEntry(0, AlneLor.TrolleyTribrach.Default, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, tribrachs, context));
    foreach (Tribrach tribrach in tribrachSource)
    {
      tribrachs.Add(new TribrachEntry(tribrach, tribrachs, context));
    }

    List<Totalstation> totalstationSource = repository.Totalstations;
    totalstations = new List<TotalstationItem>(totalstationSource.Count + 2);
    totalstations.Add(new TotalstationItem(0, "", "", "", "", 0d, 0d, 1e8, 1e8, totalstations, context));
    foreach (Totalstation totalstation in totalstationSource)
    {
      totalstations.Add(new TotalstationItem(totalstation, totalstations, context));
    }

    List<Target> targetSource = repository.Targets;
    targets = new List<TargetItem>(targetSource.Count + 2);
    targets.Add(new TargetItem(0, AlneLor.TargetTypeRw.Target_Default, 1e8, 1e8, 1e8, false, targets, context));
    foreach (Target target in targetSource)
    {
      targets.Add(new TargetItem(target, targets, context));
    }

    List<Profiler> profilerSource = repository.Profilers;
    profilers = new List<ProfilerItem>(profilerSource.Count + 2);
    // The profiler placeholder carries no trolley.
    profilers.Add(new ProfilerItem(0, (Trolley)null, "", 1e8, 1e8, 1e8, 1e8, 1e8, 1e8, profilers, context));
    foreach (Profiler profiler in profilerSource)
    {
      profilers.Add(new ProfilerItem(profiler, profilers, context));
    }

    List<Imu> imuSource = repository.Imus;
    imus = new List<ImuItem>(imuSource.Count + 2);
    imus.Add(new ImuItem(0, "", "", "", "", "", "", "", "", "", imus, context));
    foreach (Imu imu in imuSource)
    {
      imus.Add(new ImuItem(imu, imus, context));
    }

    List<GnssAntenna> antennaSource = repository.GnssAntennas;
    gnssAntennas = new List<AntennaItem>(antennaSource.Count + 2);
    gnssAntennas.Add(new AntennaItem(0, "", 1e8, 1e8, AlneLor.TrolleyAdapterPosition.UNDEFINED, gnssAntennas, context));
    foreach (GnssAntenna antenna in antennaSource)
    {
      gnssAntennas.Add(new AntennaItem(antenna, gnssAntennas, context));
    }

    List<Weather> weatherSource = repository.Weathers;
    weathers = new List<RefractionWeather>(weatherSource.Count + 2);
    weathers.Add(new RefractionWeather(0, false, 1e8, 1e8, AlneLor.RefractionType.NONE, 1e8, 1e8, 1e8, false, false, false, weathers, context));
    foreach (Weather weather in weatherSource)
    {
      weathers.Add(new RefractionWeather(weather, weathers, context));
    }

    // Dictionary.Add throws on a repeated Id. That stops the load with the lists above already
    // replaced and the reference tracks not yet rebuilt.
    List<AlignmentRecord2> alignmentSource = geoData.AuxiliaryItems;
    alignments = new Dictionary<int, Alignment>(alignmentSource.Count + 10);
    foreach (AlignmentRecord2 alignment in alignmentSource)
    {
      alignments.Add(alignment.Id, new AlignmentWrapper(alignment, alignments, context, administrationMode));
    }

    List<SqliteReferenceTrack> referenceTrackSource = geoData.AuxiliaryLinks;
    referenceTracks = new Dictionary<int, ReferenceTrack>(referenceTrackSource.Count + 10);
    foreach (SqliteReferenceTrack referenceTrack in referenceTrackSource)
    {
      referenceTracks.Add(referenceTrack.Id, new ReferenceTrackWrapper(referenceTrack, referenceTracks, context, administrationMode));
    }
  }

  /// <summary>
  /// Builds a wrapper with no record, bound to the alignment dictionary and mode; it is not added
  /// to the dictionary here.
  /// </summary>
  Alignment IDataSet.GetAlignment()
  {
    return new AlignmentWrapper((AlignmentRecord2)null, alignments, context, administrationMode);
  }

  public ReferenceTrack GetReferenceTrack()
  {
    return new ReferenceTrackWrapper((SqliteReferenceTrack)null, referenceTracks, context, administrationMode);
  }

  /// <summary>
  /// Starts a new target from the index-0 placeholder; the other parameterless list getters do the
  /// same through Clone or CreateCopy.
  /// </summary>
  Target IDataSet.GetTarget()
  {
    return targets[0].CreateCopy();
  }

  Trolley IDataSet.GetTrolley()
  {
    return trolleys[0].Clone();
  }

  Tribrach IDataSet.GetTribrach()
  {
    return tribrachs[0].Clone();
  }

  Totalstation IDataSet.GetTotalstation()
  {
    return totalstations[0].CreateCopy();
  }

  TrolleyOrientation IDataSet.GetTrolleyOrientation()
  {
    return trolleyOrientations[0].Clone();
  }

  Imu IDataSet.GetImu()
  {
    return imus[0].CreateCopy();
  }

  GnssAntenna IDataSet.GetGnssAntenna()
  {
    return gnssAntennas[0].CreateCopy();
  }

  /// <summary>
  /// Returns the cached wrapper itself, whereas the list getters pass theirs through Clone or
  /// CreateCopy; an unknown id gives null.
  /// </summary>
  Alignment IDataSet.GetAlignment(int id)
  {
    if (alignments.ContainsKey(id))
    {
      return alignments[id];
    }
    else
    {
      return null;
    }
  }

  ReferenceTrack IDataSet.GetReferenceTrack(int id)
  {
    if (referenceTracks.ContainsKey(id))
    {
      return referenceTracks[id];
    }
    else
    {
      return null;
    }
  }

  /// <summary>
  /// The id is a list position, and 0 is rejected so the placeholder never comes back. With three
  /// target rows Count is 4, so ids 1 to 3 succeed and 0 or 4 give null.
  /// </summary>
  Target IDataSet.GetTarget(int id)
  {
    if (id > 0 && id < targets.Count)
    {
      return targets[id].CreateCopy();
    }

    return null;
  }

  Trolley IDataSet.GetTrolley(int id)
  {
    if (id > 0 && id < trolleys.Count)
    {
      return trolleys[id].Clone();
    }

    return null;
  }

  Tribrach IDataSet.GetTribrach(int id)
  {
    if (id > 0 && id < tribrachs.Count)
    {
      return tribrachs[id].Clone();
    }

    return null;
  }

  Totalstation IDataSet.GetTotalstation(int id)
  {
    if (id > 0 && id < totalstations.Count)
    {
      return totalstations[id].CreateCopy();
    }

    return null;
  }

  TrolleyOrientation IDataSet.GetTrolleyOrientation(int id)
  {
    if (id > 0 && id < trolleyOrientations.Count)
    {
      return trolleyOrientations[id].Clone();
    }

    return null;
  }

  Imu IDataSet.GetImu(int id)
  {
    if (id > 0 && id < imus.Count)
    {
      return imus[id].CreateCopy();
    }

    return null;
  }

  GnssAntenna IDataSet.GetGnssAntenna(int id)
  {
    if (id > 0 && id < gnssAntennas.Count)
    {
      return gnssAntennas[id].CreateCopy();
    }

    return null;
  }

  /// <summary>
  /// Rebuilds every cache from the data sources rather than emptying them, so each list has its
  /// placeholder again afterwards.
  /// </summary>
  public void Clear()
  {
    LoadEntries();
  }

  /// <summary>
  /// Called after a rolled-back transaction: the cached entries may hold rows that no longer
  /// exist, so they are read again.
  /// </summary>
  public void Reset()
  {
    LoadEntries();
  }

  public Profiler GetProfiler()
  {
    return profilers[0].CreateCopy();
  }

  public Profiler GetProfiler(int id)
  {
    if (id > 0 && id < profilers.Count)
    {
      return profilers[id].CreateCopy();
    }

    return null;
  }

  /// <summary>
  /// A new record bound to the context; it is not cached here.
  /// </summary>
  public TrolleyCalibration GetTrolleyCalibration()
  {
    return new DbTrolleyCalibration(context);
  }

  public MeasurementRecord GetPrism()
  {
    return new CalibrationData2(context, false);
  }

  /// <summary>
  /// Unlike the other getters, the id is 1-based into the calibration list, read from the
  /// repository on each call. Id 1 gives element 0, id equal to Count gives the last, and 0 or
  /// above Count gives null.
  /// </summary>
  public TrolleyCalibration GetTrolleyCalibration(int id)
  {
    List<TrolleyCalibration> calibrations = repository.Calibration.TrolleyCalibrationList;
    if (calibrations.Count >= id && id > 0)
    {
      return calibrations[id - 1];
    }

    return null;
  }

  public MeasurementRecord GetPrism(int id)
  {
    // No range check here; the lookup by id is left to CalibrationData2.FindById.
    return CalibrationData2.FindById(id, context, false);
  }

  public Weather GetWeather()
  {
    // Weather entries become Weather objects through ToWeather, the placeholder included.
    return weathers[0].ToWeather();
  }

  public Weather GetWeather(int id)
  {
    if (id > 0 && id < weathers.Count)
    {
      return weathers[id].ToWeather();
    }

    return null;
  }

  /// <summary>
  /// Copies the dictionary's values into a new list on each call. The list is new, but its items
  /// are the cached wrappers also returned by GetAlignment(int).
  /// </summary>
  public List<Alignment> GetAlignments()
  {
    List<Alignment> result = new List<Alignment>();
    foreach (Alignment alignment in alignments.Values)
    {
      result.Add(alignment);
    }

    return result;
  }

  /// <summary>
  /// Same as GetAlignments, for the reference-track dictionary.
  /// </summary>
  public List<ReferenceTrack> GetReferenceTracks()
  {
    List<ReferenceTrack> result = new List<ReferenceTrack>();
    foreach (ReferenceTrack referenceTrack in referenceTracks.Values)
    {
      result.Add(referenceTrack);
    }

    return result;
  }
}
