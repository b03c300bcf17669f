/*
 * Reads a point by descending two fixed child paths, then building a BasicPoint from three
 * coordinate child elements; a missing node at any step gives null rather than an exception.
 */
using System;
using System.Xml;
using AlneLor.Data.Basic;

static class AltPointReader
{
    public static BasicPoint? ReadPoint(XmlElement? node)
    {
        if (node == null)
            return null;

        var node3 = node.SelectSingleNode(StringTable.Get(114475));
        if (node3 == null)
            return null;

        XmlNode? pointNode = node3.SelectSingleNode(StringTable.Get(114493));
        if (pointNode == null)
            return null;

        return ParsePoint((XmlElement)pointNode);
    }

    public static BasicPoint? ParsePoint(XmlElement? node)
    {
        if (node == null)
            return null;

        // Missing or unparseable coordinates become NaN, so a point can be returned with some axes
        // unset.
        return new BasicPoint()
        {
            East = node[StringTable.Get(114502)].GetDoubleOrElse(Double.NaN),
            North = node[StringTable.Get(114513)].GetDoubleOrElse(Double.NaN),
            Elevation = node[StringTable.Get(114555)].GetDoubleOrElse(Double.NaN)
        };
    }
}
