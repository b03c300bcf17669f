/*
 * Builds two lookups from code records in a job document: one maps each record's id attribute to
 * its text, the other maps text to description. Both pass each matched element through the same
 * helper, which reads the id attribute and two child elements.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

// ReSharper disable once InconsistentNaming
static class CodeReader
{
    public static Dictionary<StrID, string> ReadCodes(DataFactory daf, XmlDocument job)
    {
        var nodes = job.DocumentElement!.SelectNodes(StringTable.Get(111003))!;
        var dic = new Dictionary<StrID, string>();
        foreach (XmlElement node in nodes)
        {
            var data = HandleCustomXmldNode(node);
            // A repeated id overwrites the earlier entry, so the last record in document order
            // wins.
            dic[data.Id] = data.Text;
        }
        return dic;
    }

    public static Dictionary<string, string> ReadCodeNames(XmlDocument job)
    {
        var nodes = job.DocumentElement!.SelectNodes(StringTable.Get(111071))!;
        var dic = new Dictionary<string, string>();
        foreach (XmlElement node in nodes)
        {
            var data = HandleCustomXmldNode(node);
            if (data.Description == null)
                continue;
            // Repeated texts likewise keep the last description.
            dic[data.Text] = data.Description;
        }
        return dic;
    }

    private static CodeRecord HandleCustomXmldNode(XmlElement node)
    {
        StrID id = (StrID)node.GetAttribute(StringTable.Get(111031));
        string text = node[StringTable.Get(111028)].GetTextOrEmpty();
        string description = node[StringTable.Get(111051)].GetTextOrEmpty();
        return new CodeRecord { Id = id, Text = text, Description = description };
    }

    private class CodeRecord
    {
        public StrID Id;
        public string Text;
        public string Description;
    }
}
