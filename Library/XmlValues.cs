using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Basic;
using BasicStationSetup = AlneLor.Data.Cylenix.BasicStationSetup;
using Target = AlneLor.Data.Cylenix.Target;
using Trolley = AlneLor.Data.Cylenix.Trolley;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

/// <summary>
/// Reads values out of job XML elements. A missing element gives null (or the given default), so
/// callers can read optional children without checks.
/// </summary>
static class XmlValues
{
    public static string GetNodeValue(XmlElement element)
    {
        return element == null ? null : element.InnerText;
    }

    public static bool GetNodeValue(XmlElement element, bool defaultValue)
    {
        bool value;
        return element != null && bool.TryParse(element.InnerText.Trim(), out value) ? value : defaultValue;
    }

    public static double GetNodeValue(XmlElement element, double defaultValue)
    {
        return element.GetDoubleOrElse(defaultValue);
    }

    /// <summary>
    /// Blocks without content carry the Empty attribute.
    /// </summary>
    public static bool IsEmpty(XmlElement element)
    {
        return element == null || element.HasAttribute("Empty");
    }

    /// <summary>
    /// Angles and distance of the child element name: HorizontalCircle, VerticalCircle and
    /// EDMDistance; null when the child is missing.
    /// </summary>
    public static Observation GetObservation(XmlElement element, string name)
    {
        XmlElement circle = element[name];
        if (circle == null)
            return null;
        return new Observation(GetNodeValue(circle["HorizontalCircle"], double.NaN), GetNodeValue(circle["VerticalCircle"], double.NaN), GetNodeValue(circle["EDMDistance"], double.NaN));
    }

    /// <summary>
    /// East, North and Elevation of the element at path (the element itself for an empty path);
    /// an undefined point (NaN) when there is none.
    /// </summary>
    public static BasicPoint GetPoint(XmlElement element, string path)
    {
        return ReadPoint(string.IsNullOrEmpty(path) ? element : element.SelectSingleNode(path) as XmlElement);
    }

    /// <summary>
    /// The grid coordinates held by the child element name; an undefined point (NaN) when it is
    /// missing.
    /// </summary>
    public static BasicPoint GetGridPoint(XmlElement element, string name)
    {
        return ReadPoint(element[name]);
    }

    /// <summary>
    /// The markup inside the element; null when it is missing.
    /// </summary>
    public static string GetInnerXml(XmlElement element)
    {
        return element == null ? null : element.InnerXml;
    }

    /// <summary>
    /// The texts of all nodes the path selects below the element.
    /// </summary>
    public static List<string> SelectTextAll(XmlElement element, string path)
    {
        var texts = new List<string>();
        foreach (XmlNode node in element.SelectNodes(path))
            texts.Add(node.InnerText);
        return texts;
    }

    /// <summary>
    /// The setup whose id the element names in the child (or path, or attribute) name; null when
    /// it names none or an unknown one.
    /// </summary>
    public static BasicStationSetup SelectSetup(Dictionary<StrID, BasicStationSetup> setups, XmlElement element, string name)
    {
        return Select(setups, ReadReference(element, name));
    }

    /// <summary>
    /// The target the element refers to, as SelectSetup.
    /// </summary>
    public static Target SelectTarget(Dictionary<StrID, Target> targets, XmlElement element, string name)
    {
        return Select(targets, ReadReference(element, name));
    }

    public static Trolley SelectTrolley(Dictionary<StrID, Trolley> trolleys, string id)
    {
        return Select(trolleys, id);
    }

    public static SideConfiguration SelectOrientation(Dictionary<StrID, SideConfiguration> orientations, string id)
    {
        return Select(orientations, id);
    }

    /// <summary>
    /// The other point record of the list that carries the same point name (PtName); null when
    /// there is none.
    /// </summary>
    public static XmlElement GetLinkedPoint(XmlElement record, List<XmlElement> records)
    {
        string name = GetNodeValue(record["PtName"]);
        foreach (XmlElement other in records)
        {
            if (other != record && name != null && GetNodeValue(other["PtName"]) == name)
                return other;
        }
        return null;
    }

    /// <summary>
    /// The differences from the station held by the child element name: DiffHz and DiffAlt in
    /// degrees, given in gon, and DiffDist; each null when it is not given.
    /// </summary>
    public static RelStationPoint GetRelStationPointFromElement(XmlElement element, string name)
    {
        XmlElement observation = element[name];
        var point = new RelStationPoint();
        if (observation == null)
            return point;
        if (observation["DiffHz"] != null)
            point.DiffHz = ((AngleInDeg)GetNodeValue(observation["DiffHz"], double.NaN)).Gon;
        if (observation["DiffAlt"] != null)
            point.DiffAlt = ((AngleInDeg)GetNodeValue(observation["DiffAlt"], double.NaN)).Gon;
        if (observation["DiffDist"] != null)
            point.DiffDist = (Distance)GetNodeValue(observation["DiffDist"], double.NaN);
        return point;
    }

    public class RelStationPoint
    {
        public AngleInGon DiffHz;
        public AngleInGon DiffAlt;
        public Distance DiffDist;
    }

    private static string ReadReference(XmlElement element, string name)
    {
        string id = GetNodeValue(element.SelectSingleNode(name) as XmlElement);
        return id ?? (element.HasAttribute(name) ? element.GetAttribute(name) : null);
    }

    private static T Select<T>(Dictionary<StrID, T> map, string id) where T : class
    {
        T value;
        return id != null && map.TryGetValue((StrID)id, out value) ? value : null;
    }

    private static BasicPoint ReadPoint(XmlElement node)
    {
        if (node == null)
            return new BasicPoint(double.NaN, double.NaN, double.NaN);
        return new BasicPoint(GetNodeValue(node["East"], double.NaN), GetNodeValue(node["North"], double.NaN), GetNodeValue(node["Elevation"], double.NaN));
    }
}
