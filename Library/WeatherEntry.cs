using System.Data.Common;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;

/// <summary>
/// The weather of a track-survey setup stored as one row of TableWeather; Init inserts the row.
/// </summary>
internal class WeatherEntry : AlneLor.Data.TrackSurvey.Weather, IIdentifiable
{
    private static readonly TableWeather table = new TableWeather();
    private readonly DatabaseContext context;
    private double pressure;
    private double temperature;
    private double refraction;
    private double ppm;
    private bool applyRefraction;
    private bool applyEarth;
    private bool applyPpm;

    public WeatherEntry(DatabaseContext context)
    {
        this.context = context;
        Id = DbMisc.DefaultId;
    }

    public int Id { get; private set; }

    public override void Init(double pressure, double temperature, double refractionCoefficient, double ppm,
        bool applyRefractionCorrection, bool applyEarthCurvatureCorrection, bool applyRawSdPpmCorrection)
    {
        this.pressure = pressure;
        this.temperature = temperature;
        refraction = refractionCoefficient;
        this.ppm = ppm;
        applyRefraction = applyRefractionCorrection;
        applyEarth = applyEarthCurvatureCorrection;
        applyPpm = applyRawSdPpmCorrection;
        using (DbCommand command = context.DbManager.Open(true))
        {
            command.CommandText = table.DefaultInsertQuery + " SELECT last_insert_rowid();";
            TableBase<TableWeather.EColumns>.AddStringParameter(command, TableWeather.EColumns.Id, null);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.Pressure, pressure);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.Temperature, temperature);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.Refraction, refractionCoefficient);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.PPM, ppm);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.ApplyEarth, applyEarthCurvatureCorrection);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.ApplyRefract, applyRefractionCorrection);
            TableBase<TableWeather.EColumns>.AddParameterValue(command, TableWeather.EColumns.ApplyPPM, applyRawSdPpmCorrection);
            TableBase<TableWeather.EColumns>.AddStringParameter(command, TableWeather.EColumns.Misc, null);
            Id = (int)(long)command.ExecuteScalar();
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// The stored weather with this id.
    /// </summary>
    public static WeatherEntry FromDbId(DatabaseContext context, int id)
    {
        var entry = new WeatherEntry(context);
        table.ReadEntryById(context.DbManager, id, reader =>
        {
            var row = new DbReaderHelper<TableWeather.EColumns>(reader, table);
            entry.Id = row.GetInteger(TableWeather.EColumns.Id);
            entry.pressure = row.GetOptional(TableWeather.EColumns.Pressure, double.NaN);
            entry.temperature = row.GetOptional(TableWeather.EColumns.Temperature, double.NaN);
            entry.refraction = row.GetOptional(TableWeather.EColumns.Refraction, double.NaN);
            entry.ppm = row.GetOptional(TableWeather.EColumns.PPM, double.NaN);
            entry.applyEarth = row.GetOptional(TableWeather.EColumns.ApplyEarth, false);
            entry.applyRefraction = row.GetOptional(TableWeather.EColumns.ApplyRefract, false);
            entry.applyPpm = row.GetOptional(TableWeather.EColumns.ApplyPPM, false);
        });
        return entry;
    }
}
