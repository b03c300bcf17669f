/*
 * Reads one setup record from a job-file XML element into a flat SetupData holder of an id,
 * fourteen measurement values, a code and a note. ReadSetupRecord walks down nested child nodes
 * under the element and fills the holder from the deepest one, or returns null when that path is
 * incomplete.
 */
using AlneLor.Data;
using System.Xml;

/// <summary>
/// Stateless: its one method is static and keeps nothing between calls.
/// </summary>
internal class SetupParser
{
	/// <summary>
	/// Returns null when either of the two nested child nodes is absent. If the first
	/// SelectSingleNode finds nothing, the chained call is skipped and null is returned.
	/// </summary>
	public static SetupData ReadSetupRecord(DataFactory factory, XmlElement e_weather) {
		var w_ = e_weather.SelectSingleNode(StringTable.pao(29683))?.SelectSingleNode(StringTable.pao(29184));
		if(w_ == null) {
			return null;
		}
		// A third level is looked up under the second, and its absence also yields null, so a
		// record is read only when all three nested nodes exist.
		var w = w_.SelectSingleNode(StringTable.pao(29202));
		if(w == null) {
			return null;
		}
		// Missing measurement elements become NaN. Missing Code and Note elements take whatever
		// bon returns for an absent element.
		return new SetupData {
			SetupId = e_weather.GetAttribute(StringTable.pao(29247)),
			Measurement01 = XmlValues.GetNodeValue(w[StringTable.pao(29244)], double.NaN),
			Measurement02 = XmlValues.GetNodeValue(w[StringTable.pao(29236)], double.NaN),
			Measurement03 = XmlValues.GetNodeValue(w[StringTable.pao(29259)], double.NaN),
			Measurement04 = XmlValues.GetNodeValue(w[StringTable.pao(29249)], double.NaN),
			Measurement05 = XmlValues.GetNodeValue(w[StringTable.pao(29272)], double.NaN),
			Measurement06 = XmlValues.GetNodeValue(w[StringTable.pao(29287)], double.NaN),
			Measurement07 = XmlValues.GetNodeValue(w[StringTable.pao(29311)], double.NaN),
			Measurement08 = XmlValues.GetNodeValue(w[StringTable.pao(29327)], double.NaN),
			Measurement09 = XmlValues.GetNodeValue(w[StringTable.pao(29320)], double.NaN),
			Measurement10 = XmlValues.GetNodeValue(w[StringTable.pao(29337)], double.NaN),
			Measurement11 = XmlValues.GetNodeValue(w[StringTable.pao(29355)], double.NaN),
			Measurement12 = XmlValues.GetNodeValue(w[StringTable.pao(29365)], double.NaN),
			Measurement13 = XmlValues.GetNodeValue(w[StringTable.pao(29384)], double.NaN),
			Measurement14 = XmlValues.GetNodeValue(w[StringTable.pao(29395)], double.NaN),
			Code = XmlValues.GetNodeValue(w[StringTable.pao(29416)]),
			Note = XmlValues.GetNodeValue(w[StringTable.pao(29272)]),
		};
	}
	/// <summary>
	/// Every field is set once in ReadSetupRecord's initializer, and the class does no checking of
	/// its own, so callers must allow for NaN measurements.
	/// </summary>
	public class SetupData {
		/// <summary>
		/// Read from an attribute of the outer element, not the nested node, so it is an empty
		/// string when that attribute is absent.
		/// </summary>
		public string SetupId;
		public double Measurement01;
		public double Measurement02;
		public double Measurement03;
		public double Measurement04;
		public double Measurement05;
		public double Measurement06;
		public double Measurement07;
		public double Measurement08;
		public double Measurement09;
		public double Measurement10;
		public double Measurement11;
		public double Measurement12;
		public double Measurement13;
		public double Measurement14;
		public string Code;
		public string Note;
	}
}
