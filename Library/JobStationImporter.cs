/*
 * Builds station setups from an XML job document, resolving each station element's instrument,
 * weather, direction and height references against dictionaries handed to the constructor.
 * LoadSetups reads one document-wide combined scale factor and then calls ReadStation for each
 * selected station element. ReadStation parses the element's child values, rejects unsupported
 * resection types with a warning, and takes station coordinates from the first backsight of the
 * matching point in pointSource. Setups and Warnings are instance lists that keep growing across
 * LoadSetups calls, while each call returns a new dictionary keyed by station ID.
 */
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System;
using System.Collections.Generic;
using System.Xml;

internal class JobStationImporter {
    private readonly IPointSource pointSource;

    private readonly Dictionary<StrID, Totalstation> totalstations = new Dictionary<StrID, Totalstation>();

    private readonly Dictionary<StrID, Weather> weathers = new Dictionary<StrID, Weather>();

    private readonly Dictionary<StrID, DirectionReader.DirectionRecord> directions = new Dictionary<StrID, DirectionReader.DirectionRecord>();

    private readonly Dictionary<StrID, HeightLoader.HeightRecord> heights = new Dictionary<StrID, HeightLoader.HeightRecord>();

    private readonly List<BasicStationSetup> setups = new List<BasicStationSetup>();

    private readonly List<string> warnings = new List<string>();

    /// <summary>
    /// Maps each ID to its integer value through ParseHexId; FindPreviousId uses these numbers to
    /// order height IDs.
    /// </summary>
    private readonly GenericCache<StrID, int> idNumbers = new GenericCache<StrID, int>(ParseHexId);

    public JobStationImporter(Dictionary<StrID, Totalstation> totalstations, Dictionary<StrID, Weather> weathers, IPointSource pointSource, Dictionary<StrID, DirectionReader.DirectionRecord> directions, Dictionary<StrID, HeightLoader.HeightRecord> heights) {
        // Each of the four dictionaries is checked for null, which replaces the empty dictionary
        // from the field initializer; pointSource is stored without a check, and ReadStationPoint
        // calls it for every supported station.
        this.totalstations = (totalstations ?? throw new ArgumentNullException(xy.pao(111200)));
        this.weathers = (weathers ?? throw new ArgumentNullException(xy.pao(111217)));
        this.directions = (directions ?? throw new ArgumentNullException(xy.pao(111234)));
        this.heights = (heights ?? throw new ArgumentNullException(xy.pao(111250)));
        this.pointSource = pointSource;
    }

    /// <summary>
    /// Collects, in document order, the value of one named child of every selected element; the
    /// result may hold duplicate names.
    /// </summary>
    internal static List<StrName> ReadNames(XmlDocument document) {
        StrName name;
        List<StrName> list = new List<StrName>();
        foreach (XmlElement item in document.DocumentElement.SelectNodes(xy.pao(111267))) {
            list.Add(name = (StrName)XmlValues.GetNodeValue((item as XmlElement)[xy.pao(111298)]));
        }
        return list;
    }

    public Dictionary<StrID, BasicStationSetup> LoadSetups(XmlDocument document) {
        XmlNodeList stationNodes = document.DocumentElement.SelectNodes(xy.pao(111318));
        Dictionary<StrID, BasicStationSetup> dictionary = new Dictionary<StrID, BasicStationSetup>();
        // Read once and passed to every station; a NaN here makes ReadStation fall back to a
        // height record per station.
        double scaleFactor = ScaleFactorReader.ReadCombinedScaleFactor(document, xy.pao(111349));
        foreach (XmlElement item in stationNodes) {
            StationRecord record = ReadStation(item, scaleFactor);
            if (record == null) {
                continue;
            }
            if (record.Station != null) {
                setups.Add(record.Station);
            }
            // Written even when Station is null, so stations with an unsupported resection type
            // still appear in the returned dictionary with a null value but never in Setups; a
            // later element with the same ID overwrites the earlier entry.
            dictionary[(StrID)record.Id] = record.Station;
        }
        return dictionary;
    }

    /// <summary>
    /// Returns the first backsight only when the entry exists and IsValid() reports it usable;
    /// otherwise null.
    /// </summary>
    private Backsight GetBacksight(PointEntry entry) {
        if (entry != null && entry.IsValid()) {
            return entry.Items[0];
        }
        return null;
    }

    public List<BasicStationSetup> Setups {
        get {
            return setups;
        }
    }

    public List<string> Warnings {
        get {
            return warnings;
        }
    }

    private StationRecord ReadStation(XmlElement element, double scaleFactor) {
        string id = element.GetAttribute(xy.pao(111925));
        string timeStamp = element.GetAttribute(xy.pao(111922));
        StrName stationName = (StrName)XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111944)]);
        string text = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111964)]) ?? string.Empty;
        StrID instrumentId = (StrID)XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111959)]);
        StrID weatherId = (StrID)XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111978)]);
        double setupValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111997)], double.NaN);
        string scaleText = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111985)]);
        double measuredValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112007)], double.NaN);
        string resectionText = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(112022)]);
        // Only one exact text gives FIXED; any other text, including a missing element, gives
        // FREE.
        ScaleFactorType scale = ((!(scaleText == xy.pao(112042))) ? ScaleFactorType.FREE : ScaleFactorType.FIXED);
        ResectionType resectionType = ParseResectionType(resectionText);
        // Returns before the instrument and weather lookups, so an unsupported station with
        // unknown IDs adds a warning instead of throwing.
        if (resectionType == ResectionType.UNSUPPORTED) {
            warnings.Add(string.Format(xy.pao(112036), resectionText));
            return new StationRecord {
                Station = null,
                Id = id
            };
        }
        // Both lookups throw IndexOutOfRangeException for an unknown ID, which ends the whole
        // LoadSetups call.
        Totalstation totalstation = GetTotalstation(instrumentId);
        Weather weather = GetWeather(weatherId);
        // Passed as markUsed, so the point entry is switched on only for resection types other
        // than HELMERT.
        bool isNotHelmert = resectionType != ResectionType.HELMERT;
        BasicPoint stationPoint = ReadStationPoint(stationName, isNotHelmert);
        // The direction is looked up by the station's own ID; with no entry the angle is
        // AngleInGon.Invalid.
        AngleInGon zdOffset = GetDirectionAngle((StrID)id);
        double stationScaleFactor = scaleFactor;
        // With no document-wide scale factor, the value from the height record with the next lower
        // hex ID is used; if no lower ID exists the scale factor stays NaN.
        if (AlneLor.TalvoDor.Constants.Values.IsNan(stationScaleFactor)) {
            stationScaleFactor = GetPreviousHeight((StrID)id);
        }
        bool sgHardDefined = false;
        double east = 0.0;
        double north = 0.0;
        double elevation = 0.0;
        double height = 0.0;
        // A point without a usable backsight comes back as an empty BasicPoint, and then all four
        // coordinates stay 0.0; height is taken from Elevation as well.
        if (stationPoint != null && stationPoint.IsDefined()) {
            east = stationPoint.East;
            north = stationPoint.North;
            elevation = stationPoint.Elevation;
            height = stationPoint.Elevation;
        }
        DateTime dateTime = AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(timeStamp);
        ResectionType setupResectionType = resectionType;
        StationSetup2 resection = new StationSetup2();
        resection.AssignValues(stationName, text, dateTime, measuredValue, setupResectionType, sgHardDefined, scale, setupValue, stationScaleFactor, zdOffset, east, north, elevation, height, weather);
        resection.TotalStation = totalstation;
        return new StationRecord {
            Station = resection,
            Id = id
        };
    }

    /// <summary>
    /// Returns a default BasicPoint when the name is not found or its entry is not valid, and in
    /// that case leaves the entry unchanged.
    /// </summary>
    private BasicPoint ReadStationPoint(StrName name, bool markUsed) {
        PointEntry entry = pointSource.FindPointWithName((string)name);
        Backsight backsight = GetBacksight(entry);
        if (backsight == null) {
            return new BasicPoint();
        }
        if (markUsed) {
            entry.IsEnabled = true;
        }
        // The constructor takes northing before easting, followed by height and name.
        return new BasicPoint(backsight.Northing, backsight.Easting, backsight.Height, backsight.Name);
    }

    /// <summary>
    /// Two texts map to HELMERT, two to STATION_SETUP_PLUS and one to FROM_SC_FILE; any other text
    /// gives UNSUPPORTED.
    /// </summary>
    private static ResectionType ParseResectionType(string text) {
        if (text == xy.pao(112071) || text == xy.pao(112085)) {
            return ResectionType.HELMERT;
        }
        if (text == xy.pao(112100)) {
            return ResectionType.STATION_SETUP_PLUS;
        }
        if (text == xy.pao(112115)) {
            return ResectionType.STATION_SETUP_PLUS;
        }
        if (text == xy.pao(111622)) {
            return ResectionType.FROM_SC_FILE;
        }
        return ResectionType.UNSUPPORTED;
    }

    /// <summary>
    /// Any exception from the indexer, such as KeyNotFoundException for an absent ID, is replaced
    /// by an IndexOutOfRangeException whose message includes the ID.
    /// </summary>
    private Weather GetWeather(StrID id) {
        try {
            return weathers[id];
        } catch {
            throw new IndexOutOfRangeException(xy.pao(111634) + (string)id + xy.pao(111685));
        }
    }

    private Totalstation GetTotalstation(StrID id) {
        try {
            return totalstations[id];
        } catch {
            throw new IndexOutOfRangeException(xy.pao(111682) + (string)id + xy.pao(111733));
        }
    }

    private AngleInGon GetDirectionAngle(StrID id) {
        if (!directions.TryGetValue(id, out DirectionReader.DirectionRecord value)) {
            return AngleInGon.Invalid;
        }
        return value.Angle;
    }

    private double GetPreviousHeight(StrID id) {
        StrID previousId = FindPreviousId(id);
        if (previousId == null) {
            return double.NaN;
        }
        // The indexer cannot miss here, because previousId was taken from heights.Keys.
        return heights[previousId].Height;
    }

    /// <summary>
    /// Picks the height key with the largest hex value strictly below the given ID. For example,
    /// with ID 1A (26) and keys 05, 12 and 20, the 05 key (5) is picked first, the 12 key (18)
    /// replaces it, and 20 (32) is skipped as not below 26, so the 12 key is returned. Because best
    /// starts at 0 and the test is strictly greater, a key with value 0 is never picked; null comes
    /// back when no key qualifies.
    /// </summary>
    internal StrID FindPreviousId(StrID id) {
        int limit = idNumbers[id];
        int best = 0;
        StrID bestId = null;
        foreach (StrID key in heights.Keys) {
            int current = idNumbers[key];
            if (current > best && current < limit) {
                best = current;
                bestId = key;
            }
        }
        return bestId;
    }

    private static int ParseHexId(StrID id) {
        // Convert.ToInt32 with base 16 throws FormatException for text that is not hexadecimal.
        return Convert.ToInt32(id, 16);
    }

    /// <summary>
    /// Pairs the raw ID string with its setup; Station is null when the resection type was
    /// rejected.
    /// </summary>
    public class StationRecord {
        public StationSetup2 Station;

        public string Id;
    }
}
