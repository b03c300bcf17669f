using System.Globalization;
using AlneLor.Data.Configuration;
using AlneLor.Data.Provider;

/// <summary>
/// Bundles the database manager, number format and data set that the records built from it share.
/// </summary>
internal class DatabaseContext
{
  private IDataSet dataSet;

  private DbManager dbManager;

  private NumberFormatInfo numberFormat;

  public DatabaseContext(DbManager dbManager, NumberFormatInfo numberFormat, OpenConfiguration config)
  {
    this.dbManager = dbManager;
    this.numberFormat = numberFormat;

    // The data set receives this context before the constructor finishes, so it must only store it
    // until Initialize runs.
    dataSet = new Administration(this, true, config);
    // Initialize loads the cached entries, so dbManager and numberFormat must already be assigned
    // above.
    ((Administration)dataSet).Initialize();
  }

  public IDataSet Factory
  {
    get { return dataSet; }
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
