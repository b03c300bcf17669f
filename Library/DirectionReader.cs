/*
 * Reads direction records from a job document into a dictionary keyed by each record's id child
 * element, keeping its source id attribute and an angle converted from degrees to gon.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

static class DirectionReader
{
    public static Dictionary<StrID, DirectionRecord> ReadDirections(XmlDocument xml)
    {
        var nodes = xml.DocumentElement!.SelectNodes(StringTable.Get(113839))!;
        var dic = new Dictionary<StrID, DirectionRecord>();
        foreach (XmlElement node in nodes)
        {
            var record = ParseDirection(node);
            // Duplicate ids overwrite earlier records, so the last one wins.
            dic[record.Id] = record;
        }
        return dic;
    }

    private static DirectionRecord ParseDirection(XmlElement node)
    {
        string sourceId = node.GetAttribute(StringTable.Get(113866));
        string id = node[StringTable.Get(113863)].GetTextOrEmpty();
        double angle = node[StringTable.Get(113879)].GetDoubleOrElse(double.NaN);
        // A missing or unparseable angle is treated as zero instead of carrying NaN into the
        // conversion.
        if (double.IsNaN(angle))
            angle = 0;

        AngleInGon gon = ((AngleInDeg)angle).Gon;
        return new DirectionRecord { SourceId = (StrID)sourceId, Id = (StrID)id, Angle = gon };
    }

    public class DirectionRecord
    {
        public StrID SourceId;
        public StrID Id;
        public AngleInGon Angle;
    }
}
