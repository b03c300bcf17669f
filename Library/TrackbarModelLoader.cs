/*
 * Builds a table of trackbar models keyed by name from a job XML document. LoadModels first
 * collects models with LoadModelsById and, when that yields nothing, tries LoadModelsByName, which
 * matches point entries to device entries by a shared attribute value. Both paths pass each
 * candidate element to ReadModel, which returns null for incomplete entries so they are skipped.
 * Later entries with the same key replace earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.Trackbar;

internal class TrackbarModelLoader {
    #region public methods

    public static Dictionary<StrName, TrackbarModel> LoadModels(XmlDocument doc) {
        var models = LoadModelsById(doc);
        // A null or empty result from the id-based pass triggers the name-based pass, whose result
        // is returned even when it is also empty.
        if(models == null || models.Count == 0) {
            models = LoadModelsByName(doc);
        }

        return models;
    }

    public static Dictionary<StrName, TrackbarModel> LoadModelsByName(XmlDocument doc) {
        var points = doc.DocumentElement.SelectNodes(StringTable.GetString(153072));
        var res = new Dictionary<StrName, TrackbarModel>();
        foreach(XmlElement obsItem in points) {
            var obs = (XmlElement) obsItem;
            // Points whose selected child is missing or holds other text are skipped; the
            // null-conditional keeps a missing child from throwing.
            if(obs[StringTable.GetString(152620)]?.InnerText != StringTable.GetString(152638)) {
                continue;
            }

            // The attribute read here is compared with a child of each device element, and the
            // device list is selected again for every matching point.
            var prismClase = obs.GetAttribute(StringTable.GetString(152655));
            foreach(XmlElement item in doc.DocumentElement.SelectNodes(
                                           StringTable.GetString(152652))) {
                if((item[StringTable.GetString(152678)]?.InnerText) != prismClase) {
                    continue;
                }

                var tuple = ReadModel(item);
                if(tuple == null) {
                    continue;
                }

                var obj = tuple.Model;
                var nameClass = tuple.Key;
                // Assigning through the indexer lets a later entry with the same key overwrite an
                // earlier one, where Add would throw.
                res[nameClass] = obj;
            }
        }

        return res;
    }

    public static Dictionary<StrName, TrackbarModel> LoadModelsById(XmlDocument doc) {
        var nodes = doc.DocumentElement.SelectNodes(StringTable.GetString(152691));
        var res = new Dictionary<StrName, TrackbarModel>();
        // The inner selection does not depend on the outer node, so the outer loop only decides
        // whether the entries are read. With no outer matches the result is empty; with several,
        // the same entries are read again.
        foreach(XmlElement targetNodeItem in nodes) {
            var defaultNodes = doc.DocumentElement.SelectNodes(
                StringTable.GetString(152751));
            foreach(XmlElement defaultNodeItem in defaultNodes) {
                var tuple = ReadModel(defaultNodeItem);
                if(tuple == null) {
                    continue;
                }

                var obj = tuple.Model;
                var nameClass = tuple.Key;
                res[nameClass] = obj;
            }
        }

        return res;
    }

    #endregion
    #region private methods

    /// <summary>
    /// Returns null unless model name, width and height are all found. Parsing uses XmlConvert, so
    /// numbers not in invariant format throw.
    /// </summary>
    private static ModelEntry ReadModel(XmlElement element) {
        var RCDKey = element.GetAttribute(StringTable.GetString(152777));
        var RDXBodyElement = element[StringTable.GetString(152774)];
        XmlElement RDXBodyTri = null;
        RDXBodyTri = RDXBodyElement[StringTable.GetString(152792)];
        // The second child name is used only when the first is absent.
        RDXBodyTri = RDXBodyTri ?? RDXBodyElement[StringTable.GetString(152808)];
        var modelName = "";
        var widthString = "";
        var heightString = "";
        if(RDXBodyTri != null) {
            foreach(XmlNode childNode in RDXBodyTri.ChildNodes) {
                // Child names are lowercased before comparison, so matching ignores case in the
                // XML; the model name text is lowercased too before the type test.
                var childNodeName = childNode.Name.ToLower();
                if(childNodeName == StringTable.GetString(152823)) {
                    //機種
                    modelName = childNode.InnerText.ToLower();
                }
                else if(childNodeName == StringTable.GetString(153353)) {
                    // Two child names both supply the width, and whichever appears later in
                    // document order wins.
                    widthString = childNode.InnerText;
                }
                else if(childNodeName == StringTable.GetString(153371)) {
                    widthString = childNode.InnerText;
                }
                else if(childNodeName == StringTable.GetString(153362)) {
                    heightString = childNode.InnerText;
                }
            }
        }

        if(string.IsNullOrEmpty(widthString) || string.IsNullOrEmpty(heightString) || string.IsNullOrEmpty(modelName)) {
            return null;
        }

        var width = XmlConvert.ToDouble(widthString);
        var height = XmlConvert.ToDouble(heightString);
        // Any model name other than this one table value, including unknown names, maps to Fixed.
        var modelType = modelName == StringTable.GetString(153379)
                            ? TrackbarDevice.EModelType.Movable
                            : TrackbarDevice.EModelType.Fixed;
        var container = new TrackbarModel {
                                              Model  = modelType,
                                              Height = height,
                                              Width  = width
                                          };
        return new ModelEntry {Model = container, Key = (StrName) RCDKey};
    }

    #endregion

    /// <summary>
    /// Pairs a parsed model with the key it is stored under in the result table.
    /// </summary>
    public class ModelEntry {
        public TrackbarModel Model;
        public StrName Key;
    }
}
