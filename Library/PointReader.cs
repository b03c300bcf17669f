/*
 * Reads a point through two nested child paths and three coordinate elements, following the same
 * steps as AltPointReader but with different element keys; any missing node yields null.
 */
using System;
using System.Xml;
using AlneLor.Data.Basic;

static class PointReader
{
    public static BasicPoint? ReadPoint(XmlElement? node)
    {
        if (node == null)
            return null;

        var node3 = node.SelectSingleNode(StringTable.Get(113889));
        if (node3 == null)
            return null;

        XmlNode? pointNode = node3.SelectSingleNode(StringTable.Get(113907));
        if (pointNode == null)
            return null;

        return ParsePoint((XmlElement)pointNode);
    }

    public static BasicPoint? ParsePoint(XmlElement? node)
    {
        if (node == null)
            return null;

        // Each coordinate defaults to NaN on its own, so a partial point is still returned.
        return new BasicPoint()
        {
            East = node[StringTable.Get(114441)].GetDoubleOrElse(Double.NaN),
            North = node[StringTable.Get(114433)].GetDoubleOrElse(Double.NaN),
            Elevation = node[StringTable.Get(114456)].GetDoubleOrElse(Double.NaN)
        };
    }
}
