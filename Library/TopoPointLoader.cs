/*
 * Turns each station-setup element into a SurveyTopoPoint and creates topo records for its
 * measurement records. For each entry, the point data, basic point, observation, totalstation
 * setup and target are read first. The setup and target are resolved through the dictionaries
 * passed in. Next the point is created, initialized and stored under the text form of its id.
 * After that, each record accepted by ReadPointRecord becomes a topo record linked to that point,
 * so the point must exist before its records are built.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class TopoPointLoader
{
	/// <summary>
	/// The returned dictionary holds only the points. The topo records are created through
	/// df.TrackSurveyData and are reached through their point, not through this result.
	/// </summary>
	public static Dictionary<string, SurveyTopoPoint> BuildTopoPoints(
		DataFactory df,
		Dictionary<StrID, XmlElement>			stationSetupNodeList,
		Dictionary<StrID, TotalstationSetup>	tsInfoByIdDic,
		Dictionary<StrID, AlneLor.Data.Cylenix.Target>			tgInfoByIdDic
	)
	{
		var ret			= new Dictionary<string, SurveyTopoPoint>();

		foreach( var kv in stationSetupNodeList )
		{
			var idRef		= kv.Key;
			var stationNode	= kv.Value;
			var data		= PointRecordReader.ReadPointData( stationNode );
			var point		= XmlValueReader.ReadBasicPoint( stationNode, data.Name );
			var ob			= XmlValues.GetObservation( stationNode, StringTable.Get( 29411 ) );
			var tsInfo		= XmlValueReader.ReadTotalstationSetup( tsInfoByIdDic, stationNode, StringTable.Get( 29436 ) );
			var tgInfo		= XmlValueReader.ReadTarget( tgInfoByIdDic, stationNode, StringTable.Get( 29426 ) );
			var itop		= df.TrackSurveyData.CreateSurveyTopoPoint();
			((ISurveyAuxPoint)itop).Init(
				point,
				data.Description,
				data.Category,
				ob,
				tsInfo,
				tgInfo
			);
			// The key is the string form of the StrID key, so callers look points up by text.
			ret[ (string)idRef ]	= itop;

			var recNodes	= stationNode.SelectNodes( StringTable.Get( 29961 ) );
			foreach( XmlElement recNode in recNodes )
			{
				var attr				= ReadPointRecord( df, recNode );
				// A rejected record is skipped, and the rest of the station's records are still
				// processed.
				if( attr == null )	continue;

				// Only the three coordinates are guaranteed to be real numbers here. The angles,
				// distance and heights are passed on as read, so they may be NaN.
				var bp 				= new BasicPoint( attr.PointX, attr.PointY, attr.PointZ );
				df.TrackSurveyData.CreateSurveyTopoRecord().Init(
					itop,
					attr.Horizontal,
					bp,
					attr.Slope,
					attr.Vertical,
					attr.Distance,
					attr.PrismHeight,
					attr.TargetHeight
				);
			}
		}

		return ret;
	}

	public static PointRecord	ReadPointRecord(
		DataFactory df,
		XmlElement	recNode
	)
	{
		if( recNode == null )
		{
			return null;
		}
		// If the record, its observation node or the inner node is missing, the method returns
		// null.
		var obNode		= recNode.SelectSingleNode( StringTable.Get( 29974 ) );
		if( obNode == null )
		{
			return null;
		}
		var hisObNode	= obNode.SelectSingleNode( StringTable.Get( 29992 ) );
		if( hisObNode == null )
		{
			return null;
		}

		var parent		= recNode.ParentNode as XmlElement;
		var attr							= new PointRecord();
		// The name comes from the enclosing element's IDREF attribute, not from the record itself.
		attr.Name							= parent.GetAttribute( "IDREF" );
		// Each missing element yields NaN, so an absent value can be told apart from a measured
		// zero.
		attr.PointX							= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30006 ) ], double.NaN );
		attr.PointY							= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30030 ) ], double.NaN );
		attr.PointZ							= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30021 ) ], double.NaN );
		attr.Horizontal						= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30043 ) ], double.NaN );
		attr.Slope							= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30034 ) ], double.NaN );
		attr.Vertical						= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30058 ) ], double.NaN );
		attr.Distance						= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30051 ) ], double.NaN );
		attr.PrismHeight					= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30069 ) ], double.NaN );
		attr.TargetHeight					= XmlValues.GetNodeValue( hisObNode[ StringTable.Get( 30088 ) ], double.NaN );

		// Only X, Y and Z are required. A record with missing angles, distance or heights is still
		// accepted and keeps NaN in those fields.
		if(
			double.IsNaN( attr.PointX ) || double.IsNaN( attr.PointY ) || double.IsNaN( attr.PointZ )
		)
		{
			System.Diagnostics.Debugger.Break();
			return null;
		}
		return attr;
	}

	public class PointRecord
	{
		public string		Name;
		public double		PointX;
		public double		PointY;
		public double		PointZ;
		public double		Horizontal;
		public double		Slope;
		public double		Vertical;
		public double		Distance;
		public double		PrismHeight;
		public double		TargetHeight;
	}
}
