/*
 * Creates a RefPointList, named from the document or else from the job, and fills it with one
 * reference point per element, built from its name, description and grid coordinates.
 * ImportRefPoints takes the list to fill as a parameter, such as one made by CreateRefPointList.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class RefPointListImporter
{
	public static void ImportRefPoints(DataFactory dataFactory, Dictionary<StrName, XmlElement> elements, RefPointList refPointList)
	{
		foreach (XmlElement element in elements.Values)
		{
			ImportRefPoint(dataFactory, element, refPointList);
		}
	}

	private static void ImportRefPoint(DataFactory dataFactory, XmlElement element, RefPointList refPointList)
	{
		string pointName = XmlValues.GetNodeValue(element[StringTable.pao(30651)]) ?? string.Empty;
		string description = XmlValues.GetNodeValue(element[StringTable.pao(30646)]) ?? string.Empty;
		string listName = XmlValues.GetNodeValue(element[StringTable.pao(30641)]) ?? string.Empty;
		BasicPoint coordinates = XmlValues.GetGridPoint(element, StringTable.pao(30666));
		if (listName != refPointList.Name)
		{
			System.Diagnostics.Debugger.Break();
		}
		// A name already in the list is not added again, so with duplicate names the first element
		// in dictionary enumeration order wins.
		if (refPointList.GetElement(pointName) != null)
		{
			return;
		}
		dataFactory.GeoData.CreateRefPoint().Init(refPointList, pointName, description, double.NaN, coordinates.East, coordinates.North, coordinates.Elevation);
	}

	public static string ReadRefPointListName(XmlDocument document)
	{
		XmlElement project = (XmlElement)document.DocumentElement.SelectSingleNode(StringTable.pao(30661));
		if (project == null)
		{
			return string.Empty;
		}
		return XmlValues.GetNodeValue(project[StringTable.pao(30716)]);
	}

	public static RefPointList CreateRefPointList(DataFactory dataFactory, XmlDocument document)
	{
		// An empty or missing name falls back to the job name, which is used as is; only a name
		// found in the document goes through MakeUniqueListName.
		string listName = ReadRefPointListName(document);
		if (string.IsNullOrEmpty(listName))
		{
			listName = JobLoader.ReadJobName(dataFactory.TrackSurveyData, document);
		}
		else
		{
			listName = MakeUniqueListName(dataFactory, listName);
		}
		RefPointList refPointList = dataFactory.GeoData.CreateRefPointList();
		refPointList.Init(listName);
		return refPointList;
	}

	/// <summary>
	/// Tries the base name first, then the base name formatted with counter 1, 2 and so on, until
	/// no list in GeoData.RefPoints has that name; if the base name and its counter-1 form are both
	/// taken, the counter-2 form is returned.
	/// </summary>
	private static string MakeUniqueListName(DataFactory dataFactory, string baseName)
	{
		string candidate = baseName;
		int counter = 1;
		while (dataFactory.GeoData.RefPoints.Find(list => list.Name == candidate) != null)
		{
			candidate = string.Format(StringTable.pao(30709), baseName, counter++);
		}
		return candidate;
	}
}
