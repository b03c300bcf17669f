/*
 * Builds a Backsight from one XML point record element. It reads six child element texts, one
 * value from an attribute or a child element, a timestamp attribute and grid coordinates, and
 * replaces missing texts with empty strings.
 */
using System;
using System.Xml;

using AlneLor.Data.Basic;

internal class PointRecordParser
{
    /// <summary>
    /// creates a backsight from a point record element
    /// </summary>
    /// <param name="element">point record element</param>
    /// <returns>backsight object</returns>
    public static Backsight ParsePointRecord(XmlElement element)
    {
        // When GetNodeValue returns null, the text becomes empty so the Backsight never gets null
        // texts.
        string firstText = XmlValues.GetNodeValue(element[StringTable.pao(112296)]);
        if (firstText == null)
            firstText = string.Empty;

        string secondText = XmlValues.GetNodeValue(element[StringTable.pao(112291)]) ?? string.Empty;
        string thirdText = XmlValues.GetNodeValue(element[StringTable.pao(112318)]) ?? string.Empty;
        string fourthText = XmlValues.GetNodeValue(element[StringTable.pao(112311)]) ?? string.Empty;
        string fifthText = XmlValues.GetNodeValue(element[StringTable.pao(112304)]) ?? string.Empty;
        string sixthText = XmlValues.GetNodeValue(element[StringTable.pao(112323)]) ?? string.Empty;

        // the value is taken from the attribute first, then from the child element
        string attributeText = element.GetAttribute(StringTable.pao(112340)) ?? string.Empty;
        // GetAttribute returns an empty string when the attribute is absent, so this test, not the
        // ?? above, triggers the child element fallback.
        if (string.IsNullOrEmpty(attributeText))
            attributeText = XmlValues.GetNodeValue(element[StringTable.pao(112340)]) ?? string.Empty;

        DateTime timestamp = AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(element.GetAttribute(StringTable.pao(112337)));

        // If the first grid point is undefined, the second is read and used as it is, even if it
        // is also undefined.
        BasicPoint point = XmlValues.GetGridPoint(element, StringTable.pao(112359));
        if (!point.IsDefined())
            point = XmlValues.GetGridPoint(element, StringTable.pao(112354));

        bool flag = false;
        // The order differs from the reading order: the attribute value goes third and thirdText
        // goes after sixthText.
        return new Backsight(firstText, secondText, attributeText, point.East, point.North, point.Elevation,
                             fourthText, fifthText, sixthText, thirdText, timestamp, flag);
    }
}
