/*
 * Reads total station definitions from a job document into a dictionary keyed by each element's id
 * attribute. Two entry points select different element paths; the one given a DataFactory creates
 * instances through it, the other passes null so HandleNode builds a TotalStationInfo directly.
 * Both share HandleNode for parsing.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

// ReSharper disable once InconsistentNaming
static class TotalstationReader
{
    public static Dictionary<StrID, Totalstation> ReadTotalstations(DataFactory daf, XmlDocument xml)
    {
        var nodes = xml.DocumentElement!.SelectNodes(StringTable.Get(111099));
        var dic = new Dictionary<StrID, Totalstation>();
        // The null-forgiving operator only silences the compiler; a null node list would throw
        // when enumerated.
        foreach (XmlElement node in nodes!)
        {
            var result = HandleNode(daf, node);
            var ts = result.Totalstation;
            var id = (StrID)result.Id;

            // A repeated id replaces the earlier station, keeping the last.
            dic[id] = ts;
        }
        return dic;
    }

    private static TotalstationRecord HandleNode(DataFactory? daf, XmlElement node)
    {
        string id = node.GetAttribute(StringTable.Get(110643));
        // The ?? fallbacks keep the text fields non-null before they reach Init.
        string name = node[StringTable.Get(110662)].GetTextOrEmpty() ?? string.Empty;
        string serialNumber = node[StringTable.Get(110687)].GetTextOrEmpty() ?? string.Empty;
        string indexRefractionVacuumAir = node[StringTable.Get(110703)].GetTextOrEmpty() ?? string.Empty;
        double accuracy = node[StringTable.Get(110719)].GetDoubleOrElse(double.NaN);
        double ppmValue = node[StringTable.Get(110735)].GetDoubleOrElse(double.NaN);
        var ts = daf != null ? daf.Cylenix.CreateTotalstation() : new TotalStationInfo();

        // The fourth Init argument is fixed at zero; accuracy and ppm stay NaN when missing or
        // unparseable.
        ts.Init(name, serialNumber, indexRefractionVacuumAir, 0, accuracy, ppmValue);
        
        return new TotalstationRecord { Totalstation = ts, Id = id };
    }

    public static Dictionary<StrID, Totalstation> ReadTotalstations(XmlDocument job)
    {
        var nodes = job.DocumentElement!.SelectNodes(StringTable.Get(110615))!;
        var dic = new Dictionary<StrID, Totalstation>();

        foreach (XmlElement node in nodes)
        {
            var result = HandleNode(null, node);
            var ts = result.Totalstation;
            var id = (StrID)result.Id;

            dic[id] = ts;
        }
        return dic;
    }

    private class TotalstationRecord
    {
        public Totalstation Totalstation;
        public string Id;
    }
}
