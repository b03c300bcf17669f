/*
 * Reads station setups from the document's set/emdmBasicStationCfg/emdmBasicStationSetup elements
 * and turns each into a Station created through the data factory, keyed by its IDName attribute. A
 * station's position is looked up by its InstrumentType name in the instrument type dictionary
 * passed to the constructor. The grid coordinate is read from "coordinateXYZ", with
 * "emdmECSUserCoordinateXYZ" as the fallback. The instrument height comes from the target
 * referenced by targetXYZID, and the date is converted from the ID attribute. Every created
 * station is also appended to Stations, which keeps growing across calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

using AlneLor.Data.CylenixRec;

internal class StationXmlReader
{
    public class StationParseResult
    {
        public Station Station;
        public string Key;
    }

    private readonly DataFactory dataFactory;
    private readonly AlneLor.Data.CylenixRec.Job job;
    private readonly Dictionary<StrName, XmlElement> instrumentTypes = new Dictionary<StrName, XmlElement>();
    private readonly List<Station> stations = new List<Station>();
    private readonly List<string> messages = new List<string>();
    private Dictionary<StrID, Target> targets = new Dictionary<StrID, Target>();

    /// <summary>
    /// The data factory, job and instrument type dictionary must not be null, or an
    /// ArgumentNullException is thrown; the target map is stored without a check.
    /// </summary>
    public StationXmlReader(DataFactory datafactory, AlneLor.Data.CylenixRec.Job job, Dictionary<StrName, XmlElement> dicInstrumentTypes, Dictionary<StrID, Target> mapTargets)
    {
        this.dataFactory = datafactory ?? throw new ArgumentNullException("datafactory");
        this.job = job ?? throw new ArgumentNullException("job");
        this.instrumentTypes = dicInstrumentTypes ?? throw new ArgumentNullException("dicInstrumentTypes");
        this.targets = mapTargets;
    }

    public List<Station> Stations
    {
        get
        {
            return this.stations;
        }
    }

    public List<string> Messages
    {
        get
        {
            return this.messages;
        }
    }

    /// <summary>
    /// When two setups share an IDName, the later station replaces the earlier one in the returned
    /// dictionary, but both stay in Stations.
    /// </summary>
    public Dictionary<StrID, BasicStationSetup> ReadStationSetups(XmlDocument doc)
    {
        XmlNodeList xmlNodeList = doc.DocumentElement.SelectNodes("set/emdmBasicStationCfg/emdmBasicStationSetup");
        Dictionary<StrID, BasicStationSetup> dictionary = new Dictionary<StrID, BasicStationSetup>();
        foreach (XmlElement xmlElement in xmlNodeList)
        {
            StationParseResult result = this.ParseStation(xmlElement);
            if (result == null)
            {
                continue;
            }
            Station station = result.Station;
            StrID strID = (StrID)result.Key;
            if (station != null)
            {
                this.stations.Add(station);
            }
            dictionary[strID] = station;
        }
        return dictionary;
    }

    private StationParseResult ParseStation(XmlElement xmlElement)
    {
        string idName = xmlElement.GetAttribute("IDName");
        string id = xmlElement.GetAttribute("ID");
        StrName strName = (StrName)XmlValues.GetNodeValue(xmlElement["InstrumentType"]);
        string code = "";
        // Scale factor, projection factor, horizontal orientation, weather, deleted flag and
        // resection type are fixed defaults and are not read from the XML.
        double scaleFactor = 1.0;
        double instrumentHeight = 0.0;
        // With no target found, the instrument height stays 0.
        Target target = XmlValues.SelectTarget(this.targets, xmlElement, "targetXYZID");
        if (target != null)
        {
            instrumentHeight = target.Height;
        }
        ScaleFactorType scaleFactorType = ScaleFactorType.FIXED;
        Weather weather = null;
        BasicPoint coordinateXYZ = this.GetInstrumentPosition(strName);
        double hzOrientation = 0.0;
        double projectionFactor = 1.0;
        bool elevationComputed = false;
        double east = 0.0;
        double north = 0.0;
        double elevation = 0.0;
        double rawElevation = 0.0;
        // With no defined position, east, north, elevation and raw elevation all stay 0, and both
        // elevations always start equal.
        if (coordinateXYZ != null && coordinateXYZ.IsDefined())
        {
            east = coordinateXYZ.East;
            north = coordinateXYZ.North;
            elevation = coordinateXYZ.Elevation;
            rawElevation = coordinateXYZ.Elevation;
        }
        bool deleted = false;
        DateTime date = AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(id);
        ResectionType resectionType = ResectionType.FROM_SC_FILE;
        Station station = this.dataFactory.CylenixRecData.MeasureData.CreateStation();
        station.Init(this.job, (string)strName, code, date, instrumentHeight, resectionType, elevationComputed, scaleFactorType, scaleFactor, projectionFactor, hzOrientation, east, north, elevation, rawElevation, weather, deleted);
        return new StationParseResult
        {
            Station = station,
            Key = idName
        };
    }

    /// <summary>
    /// Always returns a point named after the instrument type; when the type is not in the
    /// dictionary, this is a new BasicPoint with no XML read.
    /// </summary>
    private BasicPoint GetInstrumentPosition(StrName strInstrumentTypeName)
    {
        XmlElement xmlElement = this.FindInstrumentType(strInstrumentTypeName);
        BasicPoint basicPoint = new BasicPoint();
        XmlElement xmlElement2 = xmlElement;
        if (xmlElement2 != null)
        {
            basicPoint = XmlValues.GetGridPoint(xmlElement, "coordinateXYZ");
            if (!basicPoint.IsDefined())
            {
                basicPoint = XmlValues.GetGridPoint(xmlElement, "emdmECSUserCoordinateXYZ");
            }
        }
        basicPoint.Name = (string)strInstrumentTypeName;
        return basicPoint;
    }

    /// <summary>
    /// Returns null when the instrument type name is not in the dictionary.
    /// </summary>
    private XmlElement FindInstrumentType(StrName strInstrumentTypeName)
    {
        XmlElement result;
        if (this.instrumentTypes.TryGetValue(strInstrumentTypeName, out result))
        {
            return result;
        }
        return null;
    }
}
