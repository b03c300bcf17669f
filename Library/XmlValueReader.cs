using System;
using System.Collections.Generic;
using System.Xml;
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.TrackSurvey;

/// <summary>
/// The job-file reads XmlValues does not hold: references from a point element to its setup and
/// target by id, a point named by the caller, the face of an observation and the deleted flag of a
/// point.
/// </summary>
static class XmlValueReader
{
    /// <summary>
    /// The setup whose id is the text of the child element name; null when the child is missing or
    /// the id is not in the map.
    /// </summary>
    public static TotalstationSetup ReadTotalstationSetup(Dictionary<StrID, TotalstationSetup> setups, XmlElement element, string name)
    {
        return Lookup(setups, element, name);
    }

    /// <summary>
    /// The target whose id is the text of the child element name, as ReadTotalstationSetup.
    /// </summary>
    public static Target ReadTarget(Dictionary<StrID, Target> targets, XmlElement element, string name)
    {
        return Lookup(targets, element, name);
    }

    private static T Lookup<T>(Dictionary<StrID, T> map, XmlElement element, string name) where T : class
    {
        string id = XmlValues.GetNodeValue(element[name]);
        T value;
        if (id == null || !map.TryGetValue((StrID)id, out value))
            return null;
        return value;
    }

    /// <summary>
    /// The coordinates of the element itself under the given point name; NaN when it has none.
    /// </summary>
    public static BasicPoint ReadBasicPoint(XmlElement element, string name)
    {
        BasicPoint point = XmlValues.GetPoint(element, null);
        return new BasicPoint(point.East, point.North, point.Elevation, name);
    }

    /// <summary>
    /// The face (Face1, Face2) of the observation in the child element name; None when it is not
    /// given.
    /// </summary>
    public static Face bou(XmlElement element, string name)
    {
        Face face;
        string text = XmlValues.GetNodeValue(element[name]?["Face"]);
        return text != null && Enum.TryParse(text.Trim(), out face) ? face : Face.None;
    }

    /// <summary>
    /// True when the point element is marked deleted.
    /// </summary>
    public static bool boq(XmlElement element)
    {
        return XmlValues.GetNodeValue(element["Deleted"], false);
    }
}
