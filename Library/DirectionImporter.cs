/*
 * Reads direction records from a job XML document into a dictionary keyed by the id of the point
 * each record refers to, with the angle converted from degrees to gon.
 */
using AlneLor.Data;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using System.Collections.Generic;
using System.Xml;

internal class DirectionImporter
{

	/// <summary>
	/// Keys on PointId, not StartId, so a later record that refers to the same point replaces the
	/// earlier one.
	/// </summary>
	public static Dictionary<StrID, DirectionRecord> ReadDirections(DataFactory factory, XmlDocument xml) {
		var nodes = xml.DocumentElement.SelectNodes(StringTable.pao(29601));
		var ls = new Dictionary<StrID, DirectionRecord>();
		foreach(XmlElement e_coordt in nodes) {
			var tup = ReadDirection(e_coordt);
			var id = tup.PointId;
			ls[id] = tup;
		}

		return ls;
	}

	public class DirectionRecord {
		public StrID StartId;
		public StrID PointId;
		public AngleInGon Angle;
	}


	/// <summary>
	/// The start id comes from an attribute, and the referenced point id and angle come from child
	/// values. A missing angle becomes 0; a present one is read as degrees and converted, so 90
	/// degrees becomes 100 gon.
	/// </summary>
	private static DirectionRecord ReadDirection(XmlElement element) {
		var id = (StrID)(element.GetAttribute(StringTable.pao(29660)));
		var ref_ = (StrID)(XmlValues.GetNodeValue(element[StringTable.pao(29657)]));
		var angle = XmlValues.GetNodeValue(element[StringTable.pao(29673)], double.NaN);
		if(double.IsNaN(angle)) {
			angle = 0d;
		}
		var scale_ = (AngleInDeg)angle;
		var scale = scale_.Gon;
		return new DirectionRecord {
			StartId = id,
			PointId = ref_,
			Angle = scale,
		};
	}

}
