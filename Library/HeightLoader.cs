/*
 * Reads every GyroParameterValue element under the Global element named GyroData into a dictionary
 * keyed by its ID attribute; elements without a Value child are skipped, and a repeated ID keeps
 * the last one.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class HeightLoader
{
    public static Dictionary<StrID, HeightRecord> LoadHeights(XmlDocument doc)
    {
        var nl = doc.DocumentElement.SelectNodes("//Global[@Name=\"GyroData\"]/GyroParameterValue");
        var dict = new Dictionary<StrID, HeightRecord>();
        foreach (XmlElement element in nl)
        {
            var gpv = ImportRecordFromXml(element);
            if (null == gpv)
                continue;
            dict[gpv.Id] = gpv;
        }
        return dict;
    }

    static HeightRecord ImportRecordFromXml(XmlElement element)
    {
        if (null != element)
        {
            var id = element.GetAttribute("ID");
            var valNode = element.SelectSingleNode("Value");
            if (null != valNode)
            {
                var val = XmlValues.GetNodeValue(valNode["Wander"], double.NaN);
                // NaN is the default passed for a Wander value that cannot be read, so that case
                // falls back to 1.
                if (double.IsNaN(val))
                    val = 1d;
                return new HeightRecord()
                {
                    Id = (StrID) id,
                    Height = val
                };
            }
        }
        return null;
    }

    public class HeightRecord
    {
        public StrID Id;
        public double Height;
    }
}
