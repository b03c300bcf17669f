/*
 * Reads the common descriptive fields of a point record element into a flat PointRecordData
 * holder; the control-point and stakeout importers take name, description and category from it and
 * read coordinates and observations themselves.
 */
using System.Xml;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Types;

internal class PointRecordReader
{
	/// <summary>
	/// Builds a fresh record on every call and keeps no state, so the same element can be read more
	/// than once.
	/// </summary>
	public static PointRecordReader.PointRecordData ReadPointData(XmlElement element)
	{
		// Id and Category come from attributes of the element and the other six values from its
		// child elements; IsActive is read with false passed as the extra argument to
		// GetNodeValue.
		return new PointRecordReader.PointRecordData
		{
			Id = element.GetAttribute(StringTable.pao(30221)),
			Category = element.GetAttribute(StringTable.pao(30218)),
			Name = XmlValues.GetNodeValue(element[StringTable.pao(30208)]),
			Description = XmlValues.GetNodeValue(element[StringTable.pao(30235)]),
			Remark = XmlValues.GetNodeValue(element[StringTable.pao(30230)]),
			Layer = XmlValues.GetNodeValue(element[StringTable.pao(30255)]),
			Group = XmlValues.GetNodeValue(element[StringTable.pao(30242)]),
			IsActive = XmlValues.GetNodeValue(element[StringTable.pao(30259)], false)
		};
	}

	/// <summary>
	/// Plain mutable holder with no checks, so values are stored exactly as the readers returned
	/// them.
	/// </summary>
	public class PointRecordData
	{
		private string id;
		private string category;
		private string name;
		private string description;
		private string remark;
		private string layer;
		private string group;
		private bool isActive;
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		public string Category
		{
			get
			{
				return category;
			}
			set
			{
				category = value;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
		public string Remark
		{
			get
			{
				return remark;
			}
			set
			{
				remark = value;
			}
		}
		public string Layer
		{
			get
			{
				return layer;
			}
			set
			{
				layer = value;
			}
		}
		public string Group
		{
			get
			{
				return group;
			}
			set
			{
				group = value;
			}
		}
		public bool IsActive
		{
			get
			{
				return isActive;
			}
			set
			{
				isActive = value;
			}
		}
	}
}
