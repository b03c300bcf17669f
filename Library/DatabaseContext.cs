/*
 * Holds the DbManager and number format that the records share, and owns the single IDataSet
 * exposed by Factory. The constructor stores its two fields first. It then creates an
 * Administration in administration mode with itself as context and calls Initialize, so Factory
 * has loaded caches once the constructor returns. It also keeps the SQL text and column list for
 * the stakeout report tables.
 */
using System.Globalization;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider;

internal class DatabaseContext
{
  private IDataSet dataSet;

  private DbManager dbManager;

  private NumberFormatInfo numberFormat;

  public DatabaseContext(DbManager dbManager, NumberFormatInfo numberFormat, OpenConfiguration config)
  {
    this.dbManager = dbManager;
    this.numberFormat = numberFormat;

    dataSet = new Administration(this, true, config);
    ((Administration)dataSet).Initialize();
  }

  public IDataSet Factory
  {
    get { return dataSet; }
  }

  // The stakeout book's tables and the statements of its reports.
  public const string TABLE_REPORTS = "stakeout_reports";
  public const string TABLE_ENTRIES = "stakeout_entries";
  public const string FIELD_ID_LOWERCASE = "id";
  public const string FIELD_REPORTID_LOWERCASE = "reportid";
  public const string SELECT_LAST_INSERTED_ID = "SELECT last_insert_rowid()";
  /// <summary>
  /// Only name is set on insert; CommandUpdateReport writes the other columns by id, and
  /// SELECT_LAST_INSERTED_ID reads the id SQLite gave the new row.
  /// </summary>
  public const string CommandInsertStakeoutBookReport = "INSERT INTO " + TABLE_REPORTS + " (name) VALUES (@name)";
  public const string CommandUpdateReport = "UPDATE " + TABLE_REPORTS + " SET name = @name, title = @title, project = @project, " +
    "trackname = @trackname, section = @section, measurementdate = @measurementdate, reference = @reference, base = @base, " +
    "alignment = @alignment, gradient = @gradient, createdate = @createdate, trackhash = @trackhash, track = @track WHERE id = @id";

  /// <summary>
  /// Columns of a stored stakeout report.
  /// </summary>
  public string GetDataFieldsString()
  {
    return "id, name, title, project, trackname, section, measurementdate, reference, base, alignment, gradient, createdate, trackhash, track";
  }

  public DbManager DbManager
  {
    get { return dbManager; }
  }

  public NumberFormatInfo NumberFormat
  {
    get { return numberFormat; }
  }

  /// <summary>
  /// Schema the records' tables are in.
  /// </summary>
  public string pur
  {
    get { return "main"; }
  }
}
