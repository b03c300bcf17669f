/*
 * Classifies a job XML document by the Name attribute of its /TrackProject/Info element. The Rec
 * software tag is tested first and then the access tag. Unknown is returned when the document is
 * null or neither tag matches.
 */
using System.Xml;

namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public static class JobXmlDetector
	{
		public static JobXmlType GetJobXmlType(string filename)
		{
			var xDoc = new XmlDocument();
			// A null resolver keeps Load from fetching external DTDs or entities.
			xDoc.XmlResolver = null;
			xDoc.Load(filename);
			return GetJobXmlType(xDoc);
		}

		public static JobXmlType GetJobXmlType(XmlDocument xDoc)
		{
			if (xDoc == null)
			{
				return JobXmlType.Unknown;
			}

			if (IsCylenixRecJobXml(xDoc))
			{
				return JobXmlType.CYLENIX_Rec;
			}

			if (IsBrimetoAccessRecJobXml(xDoc))
			{
				return JobXmlType.TA_Rec;
			}

			if (IsBrimetoAccessTrackbarJobXml(xDoc))
			{
				return JobXmlType.TA_Trackbar;
			}

			return JobXmlType.Unknown;
		}

		/// <summary>
		/// Checks the JobXML content to detect CYLENIX_Rec JobXML
		/// </summary>
		public static bool IsCylenixRecJobXml(XmlDocument xDoc)
		{
			if( GetSoftwareInformationElement(xDoc) == SoftwareTags.CylenixRec)
			{
				return true;
			}
			return false;
		}

		public static bool IsBrimetoAccessRecJobXml(XmlDocument xDoc)
		{
			if (GetSoftwareInformationElement(xDoc) == SoftwareTags.BrimetoAccess)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false for every document, so GetJobXmlType never yields TA_Trackbar.
		/// </summary>
		public static bool IsBrimetoAccessTrackbarJobXml(XmlDocument xDoc)
		{
			return false;
		}

		/// <summary>
		/// Yields null when the Info element or its Name attribute is missing, and null matches
		/// neither software tag.
		/// </summary>
		private static string GetSoftwareInformationElement(XmlDocument xDoc)
		{
			var attrName = AttributeTags.Name;

			var node = (XmlElement) xDoc.DocumentElement.SelectSingleNode("/TrackProject/Info");

			var name = JobXmlParsers.GetAttributeValue(node, attrName);

			return name;
		}
	}
}
