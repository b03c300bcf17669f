/*
 * Copies reference point XML elements into a reference point list and finds or creates lists by
 * name through the data factory's GeoData. A list name can come from the JobInformation global's
 * RefPointListName child, or an empty string when that global is absent. Both list lookups return
 * the first list whose name matches exactly.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class RefPointImporter
{
    public static void AddRefPoints(DataFactory dataFactory, Dictionary<StrName, XmlElement> refPointRecords, RefPointList refPointList)
    {
        foreach (var item in refPointRecords.Values)
        {
            ImportRefPointsFromXml(dataFactory, item, refPointList);
        }
    }

    /// <summary>
    /// Missing name, code and description become empty strings. A name already present in the list
    /// is skipped, so the first element with a given name wins. The code is read but not passed to
    /// Init.
    /// </summary>
    static void ImportRefPointsFromXml(DataFactory dataFactory, XmlElement xmlElement, RefPointList refPointList)
    {
        var name = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111599)]);
        if (null == name)
            name = string.Empty;
        var code = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111589)]);
        if (null == code)
            code = string.Empty;
        var descr = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111594)]);
        if (null == descr)
            descr = string.Empty;
        var coord = XmlValues.GetGridPoint(xmlElement, "P");
        if (null != refPointList.GetElement(name))
            return;
        dataFactory.GeoData.CreateRefPoint().Init(refPointList, name, descr, double.NaN, coord.East, coord.North, coord.Elevation);
    }
    public static RefPointList FindOrCreateRefPointList(DataFactory dataFactory, string refpointListName)
    {
        foreach (var item in dataFactory.GeoData.RefPoints)
        {
            if (item.Name == refpointListName)
                return item;
        }
        var rpl = dataFactory.GeoData.CreateRefPointList();
        rpl.Init(refpointListName);
        return rpl;
    }

    public static string ReadDocumentName(XmlDocument doc)
    {
        var jobInfo = (XmlElement) doc.DocumentElement.SelectSingleNode("//Global[@Name=\"JobInformation\"]");
        if (null != jobInfo)
        {
            return XmlValues.GetNodeValue(jobInfo["RefPointListName"]);
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike FindOrCreateRefPointList, a new list here is initialised with a second argument of
    /// true. An absent JobInformation element yields a list named with the empty string.
    /// </summary>
    public static RefPointList GetOrCreateDocumentRefPointList(DataFactory dataFactory, XmlDocument doc)
    {
        string lpis = ReadDocumentName(doc);
        RefPointList rpl = CheckForListNamed(dataFactory, lpis);
        if (null != rpl)
            return rpl;
        rpl = dataFactory.GeoData.CreateRefPointList();
        rpl.Init(lpis, true);
        return rpl;
    }

    static RefPointList CheckForListNamed(DataFactory dataFactory, string lpis)
    {
        foreach (var item in dataFactory.GeoData.RefPoints)
        {
            if (item.Name == lpis)
                return item;
        }
        return null;
    }
}
