using System.Xml;

namespace AlneLor.Data.Cylenix.Import.JobXml
{
	public class JobXmlParsers
	{
		/// <summary>
		/// Retrieves the string value of certain attributes
		/// </summary>
		public static string GetAttributeValue(XmlElement node, string TagAttr)
		{
			if (node == null)
				return null;

			XmlAttribute attr = node.GetAttributeNode(TagAttr);
			if (attr == null)
				return null;

			return attr.Value;
		}
	}
}
