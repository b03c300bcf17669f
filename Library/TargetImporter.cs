/*
 * Reads every node matched by a table-supplied XPath under the document root and turns each one
 * into a Cylenix target created through the data factory. The targets are returned in a dictionary
 * keyed by the string id read from each element. Coordinates come from two child elements.
 * ParseTarget pairs the new target with its raw id, and ReadTargets then converts that id and
 * stores the pair.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Util;

/// <summary>
/// Builds Cylenix targets from the job export, keyed by the id attribute of each target element.
/// </summary>
internal class TargetImporter {
    public static Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target> ReadTargets( AlneLor.Data.DataFactory df, XmlDocument doc ){
        XmlNodeList nodes = doc.DocumentElement.SelectNodes(StringTable.pao(2546));
        Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target> _result = new Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target>();
        // Each matched node is cast to XmlElement, so a non-element match throws, and a repeated
        // id overwrites the earlier target.
        foreach( XmlElement node in nodes ) {
            TargetEntry parsed = ParseTarget(df, node);
            AlneLor.Data.Cylenix.Target target = parsed.Target;
            AlneLor.Data.Cylenix.Import.JobXml.Types.StrID id = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrID)parsed.Id;
            _result[id] = target;
        }
        return _result;
    }

    private static TargetEntry ParseTarget(AlneLor.Data.DataFactory df, XmlElement node ){
        String id = node.GetAttribute(StringTable.pao(2066));
        Double east = XmlValues.GetNodeValue(node[StringTable.pao(2095)], Double.NaN );
        Double north = XmlValues.GetNodeValue(node[StringTable.pao(2081)], Double.NaN );
        AlneLor.Data.Cylenix.Target target = df.Cylenix.CreateTarget();
        // Init takes north before east, the reverse of the order in which they were read.
        target.Init( north, east );
        return new TargetEntry { Target = target, Id = id };
    }

    private class TargetEntry {
        public AlneLor.Data.Cylenix.Target Target;
        public string Id;
    }
}
