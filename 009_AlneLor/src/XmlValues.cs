using System.Xml;
using AlneLor.Data.Basic;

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
    /// null when there is none.
    /// </summary>
    public static BasicPoint GetPoint(XmlElement element, string path)
    {
        return ReadPoint(string.IsNullOrEmpty(path) ? element : element.SelectSingleNode(path) as XmlElement);
    }

    /// <summary>
    /// The grid coordinates held by the child element name.
    /// </summary>
    public static BasicPoint GetGridPoint(XmlElement element, string name)
    {
        return ReadPoint(element[name]);
    }

    private static BasicPoint ReadPoint(XmlElement node)
    {
        if (node == null)
            return null;
        return new BasicPoint(GetNodeValue(node["East"], double.NaN), GetNodeValue(node["North"], double.NaN), GetNodeValue(node["Elevation"], double.NaN));
    }
}
