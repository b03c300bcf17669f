using System.Collections.Generic;
using System.Xml;

using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Error;

internal class StationSetupImporter
{
    /// <summary>
    /// creates the station setups of a job document and parses their backsights
    /// </summary>
    /// <param name="document">job document</param>
    /// <param name="targets">targets by id</param>
    /// <param name="pointSource">point source</param>
    /// <param name="dataFactory">data factory</param>
    /// <returns>station setups by id</returns>
    public Dictionary<StrID, BasicStationSetup> CreateStationSetups(XmlDocument document, Dictionary<StrID, Target> targets, IPointSource pointSource, DataFactory dataFactory)
    {
        // These four tables are read before the importer is built, because JobStationImporter
        // takes them as inputs.
        Dictionary<StrID, Totalstation> totalstations = TotalstationReader.ReadTotalstations(document);
        Dictionary<StrID, Weather> weathers = WeatherImporter2.LoadWeathers(document);
        Dictionary<StrID, DirectionReader.DirectionRecord> directions = DirectionReader.ReadDirections(document);
        Dictionary<StrID, HeightLoader.HeightRecord> heights = HeightLoader.LoadHeights(document);

        JobStationImporter importer = new JobStationImporter(totalstations, weathers, pointSource, directions, heights);
        Dictionary<StrID, BasicStationSetup> setups = importer.LoadSetups(document);

        // The parser takes the setups returned by LoadSetups, so setups must exist before
        // backsights are parsed.
        PointBacksightParser parser = new PointBacksightParser(null, pointSource.pnh, pointSource.png, setups, targets, pointSource);
        parser.ParseAllBacksights();
        // Errors accumulate across calls. errorContainer is an instance field and is never cleared
        // here.
        errorContainer.Add(parser.Errors);

        // setups without any backsight coordinate take their resection from the file
        foreach (BasicStationSetup setup in importer.Setups)
        {
            // A setup with no backsights at all keeps true and also gets FROM_SC_FILE.
            bool noCoordinate = true;
            foreach (BackSight backSight in setup.BackSights)
            {
                if (backSight.HasCoordinate2D())
                {
                    noCoordinate = false;
                    break;
                }
            }

            // Any other setup keeps whatever ResecType it already had.
            if (noCoordinate)
                setup.ResecType = ResectionType.FROM_SC_FILE;
        }

        return setups;
    }

    /// <summary>
    /// errors collected while parsing
    /// </summary>
    public ErrorContainer Errors
    {
        get { return errorContainer; }
    }

    protected ErrorContainer errorContainer = new ErrorContainer();
}
