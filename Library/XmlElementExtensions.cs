using System.Globalization;
using System.Xml;

/// <summary>
/// Null-safe reads of an element's text: a missing element gives the empty text or the fallback.
/// </summary>
static class XmlElementExtensions
{
    public static string GetTextOrEmpty(this XmlElement element)
    {
        return element == null ? "" : element.InnerText;
    }

    public static double GetDoubleOrElse(this XmlElement element, double fallback)
    {
        double value;
        if (element != null && double.TryParse(element.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        return fallback;
    }
}
