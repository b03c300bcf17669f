using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

/// <summary>
/// The points section of a job: it claims the backsight observation records (pnh, by id) and the
/// named coordinate records (png, by name) while the importer classifies the point records, and
/// keeps each named coordinate record as a backsight point that stations and backsights find by
/// name. Points used in a backsight become reference points once all stations are read.
/// </summary>
internal class IPointSource
{
    public Dictionary<StrID, XmlElement> pnh = new Dictionary<StrID, XmlElement>();

    public Dictionary<StrName, XmlElement> png = new Dictionary<StrName, XmlElement>();

    private Dictionary<string, PointEntry> entries = new Dictionary<string, PointEntry>();

    /// <summary>
    /// Claims a backsight observation or a named coordinate record; any other record is left to
    /// the importer.
    /// </summary>
    public bool DoClassification(StrID id, StrName name, string method, string surveyMethod, string classification, XmlElement record)
    {
        if (classification == "BACKSIGHT")
        {
            pnh[id] = record;
            return true;
        }
        if (method == "Named_Coords")
        {
            png[name] = record;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes the backsight points of the claimed coordinate records, one entry per name.
    /// </summary>
    public void FoundAllRecords(XmlDocument job)
    {
        entries.Clear();
        foreach (KeyValuePair<StrName, XmlElement> record in png)
        {
            string name = (string)record.Key;
            Backsight backsight = PointRecordParser.ParsePointRecord(record.Value);
            PointEntry entry;
            if (entries.TryGetValue(name, out entry))
                entry.TryAddItem(backsight);
            else
                entries[name] = new PointEntry(backsight);
        }
    }

    /// <summary>
    /// Adds a reference point to the list for every point a backsight or station used.
    /// </summary>
    public void FoundAllStations(DataFactory dataFactory, RefPointList refPointList)
    {
        foreach (PointEntry entry in entries.Values)
        {
            if (!entry.IsEnabled)
                continue;
            foreach (Backsight backsight in entry.Items)
                Backsight.TryAddBacksight(backsight, dataFactory, refPointList);
        }
    }

    public PointEntry FindPointWithName(string name)
    {
        PointEntry entry;
        return name != null && entries.TryGetValue(name, out entry) ? entry : null;
    }
}
