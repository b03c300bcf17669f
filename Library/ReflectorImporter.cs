/*
 * Reads reflector side configurations from an XML job document into a dictionary keyed by each
 * element's ID attribute. LoadReflectors skips empty elements and elements without the nested
 * reflector node. It passes each node it finds to ReadReflector, which turns child texts into Side
 * and ChainageOrder values and fills in defaults for the secondary and opposite sides.
 */
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Collections.Generic;
using System.Xml;

internal class ReflectorImporter {
    public static Dictionary<StrID, SideConfiguration> LoadReflectors(DataFactory factory, XmlDocument document) {
        Dictionary<StrID, SideConfiguration> dictionary = new Dictionary<StrID, SideConfiguration>();
        foreach (XmlElement item in document.DocumentElement.SelectNodes(xy.pao(111842))) {
            StrID reflectorId = (StrID)item.GetAttribute(xy.pao(112412));
            if (XmlValues.IsEmpty(item)) {
                continue;
            }
            // A missing node at either level of this two-step path leaves the ID out of the
            // result; if IDs repeat, the last element wins.
            XmlNode reflectorNode = item?.SelectSingleNode(xy.pao(112409))?.SelectSingleNode(xy.pao(112427));
            if (reflectorNode != null) {
                SideConfiguration configuration = ReadReflector(factory, (XmlElement)reflectorNode);
                dictionary[reflectorId] = configuration;
            }
        }
        return dictionary;
    }

    internal static SideConfiguration ReadReflector(DataFactory factory, XmlElement element) {
        if (element == null) {
            return null;
        }
        string secondaryKey = xy.pao(112442);
        string primaryKey = xy.pao(112432);
        string referenceKey = xy.pao(112456);
        string oppositeKey = xy.pao(112474);
        string orderKey = xy.pao(112495);
        string primaryText = XmlValues.GetNodeValue(element[primaryKey]);
        string secondaryText = XmlValues.GetNodeValue(element[secondaryKey]);
        string referenceText = XmlValues.GetNodeValue(element[referenceKey]);
        string oppositeText = XmlValues.GetNodeValue(element[oppositeKey]);
        string orderText = XmlValues.GetNodeValue(element[orderKey]);
        Side primarySide = SideConversions.ToSide(primaryText);
        Side referenceSide = SideConversions.ToSide(referenceText);
        Side oppositeSide = SideConversions.ToSide(oppositeText);
        Side secondarySide = SideConversions.ToSide(secondaryText);
        // A default Side is treated as missing, so the secondary side falls back to the primary
        // side.
        if (secondarySide == default(Side)) {
            secondarySide = primarySide;
        }
        // A missing opposite side becomes the side facing the reference side: reference LEFT gives
        // RIGHT, and any other reference side, including a default one, gives LEFT.
        if (oppositeSide == default(Side)) {
            if (referenceSide == Side.LEFT) {
                oppositeSide = Side.RIGHT;
            } else {
                oppositeSide = Side.LEFT;
            }
        }
        ChainageOrder chainageOrder = ChainageOrderConversions.ToChainageOrder(orderText);
        return new SideConfiguration(primarySide, secondarySide, referenceSide, oppositeSide, chainageOrder, factory);
    }
}
