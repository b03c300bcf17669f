/*
 * Finds the first non-empty track element anywhere in the document that has a start_pt/chainage
 * child, and returns its chainage_east and chainage_north values as TrackData. The result is null
 * when no track qualifies.
 */
#region Using Directives

using System.Xml;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.IO.Parser;

using AlneLor.Data;
using AlneLor.Data.TrackSurvey;
using AlneLor.Properties;

#endregion

internal class TrackDataLoader
{
    public static TrackData ReadTrackData(DataFactory datafactory, XmlDocument xmlSgbahn)
    {
        foreach (XmlElement elementPointRecord in xmlSgbahn.DocumentElement.SelectNodes("//track"))
        {
            if (XmlValues.IsEmpty(elementPointRecord))
                continue;
            if (elementPointRecord?.SelectSingleNode("./start_pt")?.SelectSingleNode("./chainage") is { } chainage)
            {
                var chainageEast = XmlValues.GetNodeValue(chainage["chainage_east"]);
                var chainageNorth = XmlValues.GetNodeValue(chainage["chainage_north"]);
                return new TrackData(chainageEast, chainageNorth);
            }
        }
        return null;
    }
}
