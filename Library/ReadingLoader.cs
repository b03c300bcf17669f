/*
 * Reads a reading record from each record element under a station element. A record is read only
 * when it has an observation node that has a value node. Missing coordinate fields become NaN, and
 * the label comes from the record's parent element.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class ReadingLoader
{
	public static void	LoadReadings(
		DataFactory df,
		Dictionary<StrID, XmlElement>	stationNodeList
	)
	{
		foreach( var kv in stationNodeList )
		{
			var recNodes	= kv.Value.SelectNodes( StringTable.Get( 30109 ) );
			foreach( XmlElement recNode in recNodes )
			{
				ReadReading( df, recNode );
			}
		}
	}

	public static ReadingRecord	ReadReading(
		DataFactory df,
		XmlElement	recNode
	)
	{
		// If the record, its observation node or its value node is missing, the method returns
		// null rather than a partly filled record.
		if( recNode == null )
		{
			return null;
		}
		var obNode		= recNode.SelectSingleNode( StringTable.Get( 30122 ) );
		if( obNode == null )
		{
			return null;
		}
		var valueNode	= obNode.SelectSingleNode( StringTable.Get( 30140 ) );
		if( valueNode == null )
		{
			return null;
		}

		// The label is stored on the enclosing element, so a record node that has no element
		// parent cannot be read here.
		var parent		= recNode.ParentNode as XmlElement;
		return new ReadingRecord
		{
			Label		= parent.GetAttribute( StringTable.Get( 30154 ) ),
			Easting		= XmlValues.GetNodeValue( valueNode[ StringTable.Get( 30151 ) ], double.NaN ),
			Northing	= XmlValues.GetNodeValue( valueNode[ StringTable.Get( 30145 ) ], double.NaN ),
			Elevation	= XmlValues.GetNodeValue( valueNode[ StringTable.Get( 30165 ) ], double.NaN ),
			Kind		= XmlValues.GetNodeValue( valueNode[ StringTable.Get( 30188 ) ] ),
			Remark		= XmlValues.GetNodeValue( valueNode[ StringTable.Get( 30181 ) ] )
		};
	}

	public class ReadingRecord
	{
		public string		Label;
		public double		Easting;
		public double		Northing;
		public double		Elevation;
		public string		Kind;
		public string		Remark;
	}
}
