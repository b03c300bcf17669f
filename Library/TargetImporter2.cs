/*
 * Reads target elements from an XML document into dictionaries keyed by ID, creating each target
 * through the factory and initialising it with two numbers. LoadTargets reads both numbers per
 * element, while LoadZeroHeightTargets selects a different node set and reads only the first. Each
 * loader hands one element at a time to its reader, which returns the target paired with its ID,
 * and then stores that pair in the dictionary.
 */
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Collections.Generic;
using System.Xml;

internal class TargetImporter2 {
    /// <summary>
    /// Duplicate IDs are resolved by last one wins.
    /// </summary>
    public static Dictionary<StrID, Target> LoadTargets(DataFactory factory, XmlDocument document) {
        XmlNodeList targetNodes = document.DocumentElement.SelectNodes(xy.pao(111730));
        Dictionary<StrID, Target> dictionary = new Dictionary<StrID, Target>();
        // Each selected element yields exactly one target; none are skipped, so every distinct ID
        // in the node set ends up as a key.
        foreach (XmlElement item in targetNodes) {
            TargetRecord record = ReadTarget(factory, item);
            Target target = record.Target;
            StrID id = (StrID)record.Id;
            dictionary[id] = target;
        }
        return dictionary;
    }

    private static TargetRecord ReadTarget(DataFactory factory, XmlElement element) {
        string id = element.GetAttribute(xy.pao(111762));
        double secondValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111791)], double.NaN);
        double firstValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111777)], double.NaN);
        // Missing or unreadable values become 0.0 rather than NaN before Init.
        if (double.IsNaN(secondValue)) {
            secondValue = 0.0;
        }
        if (double.IsNaN(firstValue)) {
            firstValue = 0.0;
        }
        Target target = factory.Cylenix.CreateTarget();
        // Init receives the first value before the second; for example, an element with first
        // value 1.5 and no second value gives Init(1.5, 0.0).
        target.Init(firstValue, secondValue);
        return new TargetRecord {
            Target = target,
            Id = id
        };
    }

    /// <summary>
    /// Like LoadTargets, but the second value is always 0.0 and only the first is read.
    /// </summary>
    public static Dictionary<StrID, Target> LoadZeroHeightTargets(DataFactory factory, XmlDocument document) {
        XmlNodeList targetNodes = document.DocumentElement.SelectNodes(xy.pao(111796));
        Dictionary<StrID, Target> dictionary = new Dictionary<StrID, Target>();
        foreach (XmlElement item in targetNodes) {
            TargetRecord record = ReadZeroHeightTarget(factory, item);
            Target target = record.Target;
            StrID id = (StrID)record.Id;
            dictionary[id] = target;
        }
        return dictionary;
    }

    private static TargetRecord ReadZeroHeightTarget(DataFactory factory, XmlElement element) {
        string id = element.GetAttribute(xy.pao(111827));
        // This value is fixed here and never read from the element.
        double secondValue = 0.0;
        double firstValue = XmlValues.GetNodeValue((element as XmlElement)[xy.pao(111824)], double.NaN);
        if (double.IsNaN(firstValue)) {
            firstValue = 0.0;
        }
        Target target = factory.Cylenix.CreateTarget();
        target.Init(firstValue, secondValue);
        return new TargetRecord {
            Target = target,
            Id = id
        };
    }

    /// <summary>
    /// Holds the raw attribute text as the ID, which the loaders cast to StrID only when they use
    /// it as a key.
    /// </summary>
    private class TargetRecord {
        public Target Target;

        public string Id;
    }
}
