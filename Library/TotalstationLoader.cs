/*
 * Loads one Totalstation per table/data/record element and keys it by the record's oid attribute.
 * A later record with the same oid replaces an earlier one. Missing id, FileName and memo become
 * empty strings, missing TsNX and TsNY become NaN, and the life month is always zero.
 * CloneTotalstation builds a new instance that is initialized from an existing one.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class TotalstationLoader
{
	public static Dictionary<StrID,Totalstation>	LoadTotalstations
	(
		DataFactory					df,
		XmlDocument					doc
	)
	{
		var nodes		= doc.DocumentElement.SelectNodes( "table/data/record" );
		var dic			= new Dictionary<StrID,Totalstation>();
		foreach( XmlElement node in nodes )
		{
			var info	= GetInfo( df, node );
			var tStation	= info.Station;
			var tsDbId		= (StrID)info.StationId;
			dic[ tsDbId ]	= tStation;
		}
		return dic;
	}

	private class TotalstationEntry
	{
		public Totalstation	Station;
		public string	StationId;
	}

	private static TotalstationEntry	GetInfo( DataFactory df, XmlElement node )
	{
		// XmlElement.GetAttribute returns an empty string when oid is absent, so all such records
		// end up with the same key.
		var tsDbId			= node.GetAttribute( "oid" );
		var id				= XmlValues.GetNodeValue( node[ "id" ] );
		if( id == null )
		{
			id				= string.Empty;
		}
		var fileName		= XmlValues.GetNodeValue( node[ "FileName" ] )
							?? string.Empty;
		var memo			= XmlValues.GetNodeValue( node[ "memo" ] )
							?? string.Empty;

		var tsX				= XmlValues.GetNodeValue( node[ "TsNX" ], double.NaN );

		var tsY				= XmlValues.GetNodeValue( node[ "TsNY" ], double.NaN );

		// No source field is read for this value, so every loaded station is initialized with
		// zero.
		int lifeMonth 		= 0;

		var tStation	= df.Cylenix.CreateTotalstation();
		tStation.Init(
			id,
			fileName,
			memo,
			lifeMonth,
			tsX,
			tsY
		);

		return new TotalstationEntry
		{
			Station		= tStation,
			StationId	= tsDbId
		};
	}

	public static Totalstation	CloneTotalstation( DataFactory df, Totalstation clone )
	{
		var ret			= df.Cylenix.CreateTotalstation();
		ret.Init( clone );
		return ret;
	}
}
