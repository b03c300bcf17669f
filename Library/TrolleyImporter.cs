/*
 * Builds Trolley objects from XML elements, keyed by a trolley ID read from a child element and
 * not from an attribute. ReadTrolley parses four numbers from one section child, derives an
 * adjusted third value as third plus offset minus 1, and passes these numbers to Trolley.Init
 * together with fixed values. For example, third 0.5 and offset 1.2 give 0.5 + 1.2 − 1.0 = 0.7.
 */
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Collections.Generic;
using System.Xml;

internal class TrolleyImporter {
    public static Dictionary<StrID, Trolley> LoadTrolleys(DataFactory factory, XmlDocument document, double offset) {
        Dictionary<StrID, Trolley> dictionary = new Dictionary<StrID, Trolley>();
        foreach (XmlElement item in document.DocumentElement.SelectNodes(xy.pao(112486))) {
            TrolleyRecord record = ReadTrolley(factory, item, offset);
            Trolley trolley = record.Trolley;
            StrID id = (StrID)record.Id;
            // If IDs repeat, the later element overwrites the earlier one.
            dictionary[id] = trolley;
        }
        return dictionary;
    }

    private static TrolleyRecord ReadTrolley(DataFactory factory, XmlElement element, double offset) {
        string firstKey = xy.pao(112548);
        string secondKey = xy.pao(112574);
        string thirdKey = xy.pao(112568);
        string fourthKey = xy.pao(112591);
        string sectionKey = xy.pao(112582);
        // This value goes unchanged to Init for the three fields that are never read from XML, and
        // sideFaceDifference gets the same number.
        double undefined = 1E+08;
        double firstValue = undefined;
        double secondValue = undefined;
        double adjustedThirdValue = undefined;
        double fourthValueCopy = undefined;
        double thirdValue = undefined;
        double fourthValue = undefined;
        double chainSagCorrection = 0.0;
        double firstUndefined = undefined;
        double secondUndefined = undefined;
        double thirdUndefined = undefined;
        double leftSideExcessLength = 0.0;
        double defaultFactor = 0.4756;
        double zeroValue = 0.0;
        double heightAtTarget = 0.0;
        double sideFaceDifference = 1E+08;
        string trolleyId = XmlValues.GetNodeValue(element[xy.pao(112606)]);
        // The null-conditional access means a missing section element makes all four texts come
        // from a null node.
        string firstText = XmlValues.GetNodeValue(element[sectionKey]?[firstKey]);
        string secondText = XmlValues.GetNodeValue(element[sectionKey]?[secondKey]);
        string thirdText = XmlValues.GetNodeValue(element[sectionKey]?[thirdKey]);
        string fourthText = XmlValues.GetNodeValue(element[sectionKey]?[fourthKey]);
        secondValue = System.Format.ToDouble(secondText);
        firstValue = System.Format.ToDouble(firstText);
        fourthValue = System.Format.ToDouble(fourthText);
        thirdValue = System.Format.ToDouble(thirdText);
        adjustedThirdValue = thirdValue + offset - 1.0;
        // The unadjusted third and fourth values are passed again after the adjusted pair, so Init
        // receives the fourth value twice.
        fourthValueCopy = fourthValue;
        Trolley trolley = factory.Cylenix.CreateTrolley();
        trolley.Init(trolleyId, firstValue, secondValue, adjustedThirdValue, fourthValueCopy, thirdValue, fourthValue, chainSagCorrection, sideFaceDifference, TrolleyTribrach.Default, leftSideExcessLength, defaultFactor, zeroValue, thirdUndefined, firstUndefined, secondUndefined, heightAtTarget);
        return new TrolleyRecord {
            Trolley = trolley,
            Id = trolleyId
        };
    }

    private class TrolleyRecord {
        public Trolley Trolley;

        public string Id;
    }
}
