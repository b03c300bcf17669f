using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;

/// <summary>
/// Topo (reduction) record in a tachymeter point in an analysis.
/// </summary>
internal class DbAnalysisTopoRecord : DbCustomTopoRecord,
                                      AnalysisTopoRecord
{
  #region ctors
  
  /// <summary>
  /// Standard constructor.
  /// </summary>
  /// <param name="dbManager">
  /// Database information manager.
  /// </param>
  internal DbAnalysisTopoRecord(DatabaseContext dbManager)
    : base(dbManager)
  {
    // Nothing special here.
  }

  #endregion // ctors

  #region Initialization

  /// <summary>
  /// Initializes an instance from a data reader.
  /// </summary>
  /// <param name="generator">
  /// Database manager.
  /// </param>
  /// <param name="reader">
  /// Data reader.
  /// </param>
  /// <returns>
  /// The new instance.
  /// </returns>
  internal static DbAnalysisTopoRecord LoadFromReader(
    DatabaseContext generator, DbDataReader reader)
  {
    // Reads the current row of the reader; advancing the reader is the caller's job.
    var result = new DbAnalysisTopoRecord(generator);
    result.ReadFromReader(reader);
    return result;
  }

  /// <summary>
  /// Creates a new DB instance by its unique ID.
  /// </summary>
  /// <param name="manager">
  /// Database information manager.
  /// </param>
  /// <param name="intId">
  /// Unique ID of the instance.
  /// </param>
  /// <returns>
  /// The new instance.
  /// </returns>
  public static DbAnalysisTopoRecord LoadById(DatabaseContext manager, int intId)
  {
    // Fills this instance from the row with the given ID.
    var dr = new DbAnalysisTopoRecord(manager);
    dr.LoadById(intId);
    return dr;
  }

  /// <summary>
  /// Lists all topo records according to a filter.
  /// </summary>
  /// <param name="manager">
  /// Database information manager.
  /// </param>
  /// <param name="parents">
  /// Parent filter.
  /// </param>
  /// <returns>
  /// The method returns a list of corresponding objects.
  /// </returns>
  internal static List<AnalysisTopoRecord> LoadAll(
    DatabaseContext manager,
    List<AnalysisTopoPoint> parents)
  {
    // A fresh table instance only supplies the table and column layout for the query.
    var tab = new TableAnalysisTopoRecord();

    // Loads the records whose TopoPointAnalysis column matches one of the parents' IDs. Note that
    // the column comes after the loader here, the reverse of the point loaders.
    var list = QueryByIds(manager, parents, tab,
      LoadFromReader,
      TableCustomTopoRecord.EColumns.TopoPointAnalysis);

    // Converts the list to the interface type.
    return DbMisc.Transform(list, elem => (AnalysisTopoRecord) elem);
  }

  #endregion // Initialization

  #region Verify

  /// <summary>
  /// Invalidates special calculated values.
  /// </summary>
  public void InvalidateDeltas()
  {
    // Only the four horizontal and canted reduction values are set to NaN. The chainage, position
    // and signed cant are kept.
    LateralHoriz = HeightHoriz = LateralCanted = HeightCanted = Double.NaN;
  }

  #endregion // Verify

  #region Copy of DB tables

  /// <summary>
  /// Creates the analysis tachymeter topo record table.
  /// </summary>
  /// <param name="command">
  /// Database command.
  /// </param>
  public static void CreateSchema(DbCommand command)
  {
    // Only the analysis topo record table is created.
    new TableAnalysisTopoRecord().CreateTable(command);
  }

  #endregion // Copy of DB tables

  #region Standard implementations

  /// <summary>
  /// CType-safe equality test.
  /// Attention: This method does NOT compare the result value only!
  /// </summary>
  /// <param name="other">
  /// Object to compare with.
  /// </param>
  /// <returns>
  /// Flag, if both objects have the same type and database ID.
  /// </returns>
  public override bool Equals(object other)
  {
    // Be careful, this object type may inherit from a non-analysis type.
    if (other == null || GetType().Equals(other.GetType()) == false)
      return false;

    // Other types may hold additional data not physically stored (thus not 
    // in the DB), so exactly test the physical database ID.
    return Id == ((DbAnalysisTopoRecord)other).Id;
  }

  /// <summary>
  /// Returns whether this instance has the same persisted data as a second 
  /// one.
  /// </summary>
  /// <param name="other">
  /// Other database entry for survey points.
  /// </param>
  /// <returns>
  /// Flag, if both instances have the same persisted data.
  /// </returns>
  /// <remarks>
  /// The record data and the parent tachymeter point are compared by
  /// <see cref="DbCustomTopoRecord.HasEqualPoint"/>.
  /// </remarks>
  public bool HasEqualValues(AnalysisTopoRecord other)
  {
    // Compares the record data and also the parent point, which is matched by type and ID.
    return HasEqualPoint(other);
  }
  #endregion // Standard implementations
} // DbAnalysisTopoRecord
