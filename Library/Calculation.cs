/*
 * Serves each data request by building a new record object over the shared DatabaseContext, so no
 * results are cached here. Parameterless getters return new records bound to the context, while id
 * getters hand off to each record type's own constructor or static loader. Trolley calibrations by
 * id are instead picked by position from the repository's list. Alignment and reference track
 * lists are re-read from geoData. administrationMode goes only to geoData and to the alignment and
 * reference track records.
 */
using System.Collections.Generic;
using AlneLor.Data.Configuration;
using AlneLor.Data.Cylenix;
using Alignment = AlneLor.Data.Common.Alignment;
using ReferenceTrack = AlneLor.Data.Common.ReferenceTrack;
using Target = AlneLor.Data.Cylenix.Target;
using TrolleyCalibration = AlneLor.Data.Cylenix.Calibration.TrolleyCalibration;

/// <summary>
/// Builds each record directly from the database on request; nothing is cached, so every call may
/// run a query.
/// </summary>
internal class Calculation : IDataSet
{
  private DatabaseContext context;

  private CylenixDataRepository repository;

  private DatabaseGeoData geoData;

  /// <summary>
  /// Passed to geoData, the alignment records and the reference track records; no other record gets
  /// it.
  /// </summary>
  private bool administrationMode;

  public Calculation(DatabaseContext context, bool administrationMode, OpenConfiguration config)
  {
    this.administrationMode = administrationMode;
    this.context = context;
    // Both helpers are built from this.context, so the field must be assigned first, as on the
    // line above.
    repository = new CylenixDataRepository(this.context);
    geoData = new DatabaseGeoData(administrationMode, this.context, config);
  }

  public Target GetTarget()
  {
    return new DbTarget(context);
  }

  public Trolley GetTrolley()
  {
    return new TrolleyRecord(context);
  }

  public TrolleyOrientation GetTrolleyOrientation()
  {
    return new DbTrolleyOrientation(context);
  }

  public Tribrach GetTribrach()
  {
    return new TribrachRecord(context);
  }

  public Totalstation GetTotalstation()
  {
    return new StationRecord(context);
  }

  public Target GetTarget(int id)
  {
    // No range check here; how an unknown id is handled depends on the record type.
    return new DbTarget(id, context);
  }

  public Trolley GetTrolley(int id)
  {
    return TrolleyRecord.FindById(id, context, false);
  }

  public TrolleyOrientation GetTrolleyOrientation(int id)
  {
    return new DbTrolleyOrientation(id, context);
  }

  /// <summary>
  /// Clear is empty, so initializing has no effect.
  /// </summary>
  public void Initialize()
  {
    Clear();
  }

  /// <summary>
  /// Nothing to reset, since no state is kept between calls.
  /// </summary>
  public void Clear()
  {
  }

  /// <summary>
  /// Like Clear, there is no state to reset.
  /// </summary>
  public void Reset()
  {
  }

  public Profiler GetProfiler()
  {
    return new ProfileRecord(context);
  }

  public Profiler GetProfiler(int id)
  {
    return new ProfileRecord(id, context);
  }

  public Imu GetImu()
  {
    return new ImuRecord(context);
  }

  public Imu GetImu(int id)
  {
    return ImuRecord.FindById(id, context, false);
  }

  public Tribrach GetTribrach(int id)
  {
    return TribrachRecord.FindById(id, context, false);
  }

  public Totalstation GetTotalstation(int id)
  {
    return StationRecord.Load(id, context, false);
  }

  public GnssAntenna GetGnssAntenna()
  {
    return new AntennaRecord(context, false);
  }

  public GnssAntenna GetGnssAntenna(int id)
  {
    return AntennaRecord.FindById(id, context, false);
  }

  public TrolleyCalibration GetTrolleyCalibration()
  {
    return new DbTrolleyCalibration(context);
  }

  /// <summary>
  /// The new record has id 0 and no row until its Init inserts one; its includeInactive argument
  /// changes nothing.
  /// </summary>
  public MeasurementRecord GetPrism()
  {
    return new CalibrationData2(context, false);
  }

  public TrolleyCalibration GetTrolleyCalibration(int id)
  {
    List<TrolleyCalibration> calibrations = repository.Calibration.TrolleyCalibrationList;
    // Same 1-based position rule as in the cached data set: id 1 gives element 0, and id 0 or a
    // negative id gives null.
    if (calibrations.Count >= id && id > 0)
    {
      // With two calibrations, id 2 gives element 1, and id 3 fails the Count check and returns
      // null.
      return calibrations[id - 1];
    }

    return null;
  }

  public MeasurementRecord GetPrism(int id)
  {
    // Gives null when no row has this id.
    return CalibrationData2.FindById(id, context, false);
  }

  public Weather GetWeather()
  {
    return new DbWeather(context);
  }

  public Weather GetWeather(int id)
  {
    return DbWeather.LoadById(id, context);
  }

  public Alignment GetAlignment()
  {
    return new AlignmentRecord2(administrationMode, context);
  }

  public Alignment GetAlignment(int id)
  {
    return AlignmentRecord2.LoadById(id, context, administrationMode);
  }

  /// <summary>
  /// Re-reads AuxiliaryItems on every call, so each result holds new record objects.
  /// </summary>
  public List<Alignment> GetAlignments()
  {
    List<Alignment> result = new List<Alignment>();
    // The foreach casts each item to AlignmentRecord2, so an item of any other type throws
    // InvalidCastException.
    foreach (AlignmentRecord2 alignment in geoData.AuxiliaryItems)
    {
      result.Add(alignment);
    }

    return result;
  }

  public ReferenceTrack GetReferenceTrack()
  {
    return new SqliteReferenceTrack(context, administrationMode);
  }

  public ReferenceTrack GetReferenceTrack(int id)
  {
    return SqliteReferenceTrack.FindById(id, context, administrationMode);
  }

  public List<ReferenceTrack> GetReferenceTracks()
  {
    List<ReferenceTrack> result = new List<ReferenceTrack>();
    // Each item is cast to SqliteReferenceTrack, so an item of any other type throws
    // InvalidCastException.
    foreach (SqliteReferenceTrack referenceTrack in geoData.AuxiliaryLinks)
    {
      result.Add(referenceTrack);
    }

    return result;
  }
}
