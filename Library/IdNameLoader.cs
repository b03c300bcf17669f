using System.Collections.Generic;
using System.Web;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class IdNameLoader
{
	/// <summary>
	/// Maps each record's id text to its VertexXml text. Records with no id or no VertexXml are left out and
	/// a later duplicate id replaces an earlier one.
	/// </summary>
	public static Dictionary<string, string>	LoadNameLookup( XmlDocument doc )
	{
		var nodes = doc.DocumentElement.SelectNodes( "table/data/record" );
		var dic		= new Dictionary<string, string>();
		foreach( XmlElement node in nodes )
		{
			IdNameEntry attr	= GetInfo( node );

			if( attr.Key == null || attr.Value == null ) continue;
			dic[ attr.Key ]		= attr.Value;
		}
		return dic;
	}

	public static Dictionary<StrID, string>	LoadIdNames( DataFactory df, XmlDocument doc )
	{
		var nodes = doc.DocumentElement.SelectNodes( "table/data/record" );
		var dic		= new Dictionary<StrID, string>();
		foreach( XmlElement node in nodes )
		{
			IdNameEntry attr	= GetInfo( node );

			// Unlike the name lookup, every record is kept here, even one whose id text is null.
			dic[ attr.Id ]	= attr.Key;
		}
		return dic;
	}

	private class IdNameEntry
	{
		public StrID		Id;
		public string		Key;
		public string		Value;
	}

	private static IdNameEntry	GetInfo( XmlElement node )
	{
		var attr				= new IdNameEntry();
		attr.Id					= (StrID)node.GetAttribute( "oid" );
		attr.Key				= XmlValues.GetNodeValue( node[ "id" ] );
		attr.Value				= XmlValues.GetNodeValue( node[ "VertexXml" ] );
		return attr;
	}
}
