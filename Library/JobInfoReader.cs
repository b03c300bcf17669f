/*
 * Reads job name, product and timestamp from child elements of one fixed node and converts the
 * timestamp text into the DateTime that JobInfo takes.
 */
using System.Xml;
using AlneLor.Data.Cylenix.Import.JobXml;

static class JobInfoReader
{
    public static JobInfo ReadJobInfo(XmlDocument xml)
    {
        string jobNameKey = StringTable.Get(110749);
        string productKey = StringTable.Get(110749);
        string timestampKey = StringTable.Get(110741);

        // If the node is absent, root is null and the indexing below throws
        // NullReferenceException.
        var root = (XmlElement)xml.DocumentElement!.SelectSingleNode(StringTable.Get(110763))!;
        string jobName = XmlValues.GetNodeValue(root[jobNameKey]);
        string product = XmlValues.GetNodeValue(root[productKey]);
        string timestamp = XmlValues.GetNodeValue(root[timestampKey]);

        return new JobInfo(jobName, product, AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(timestamp));
    }
}
