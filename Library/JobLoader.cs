/*
 * Creates a new Job from the document's Job element and makes its Name unique among the parent's
 * existing jobs. The Name and Memo attribute values are read first, the name is made unique next,
 * and only then is the job created and initialized. GetAttributeValue returns null when either the
 * element or the attribute is missing, so a null name or memo can reach Init.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Common;
using AlneLor.Data.Misc.Ado;
using AlneLor.Data.TrackSurvey;

internal class JobLoader
{
	public static Job	LoadJob
	(
		TrackSurveyData				parent,
		XmlDocument					doc,
		FileVersion					version,
		TrackData					trackData,
		RefPointList				refPoints
	)
	{
		var name		= "Name";
		var memo		= "Memo";

		var jobElem		= (XmlElement)doc.DocumentElement.SelectSingleNode( "Job" );
		var nameV		= JobLoader.GetAttributeValue( jobElem, name );
		var memoV		= JobLoader.GetAttributeValue( jobElem, memo );

		var jobVer		= DbMisc.NoId;
		nameV			= UniqueName( parent.Jobs, nameV );

		var attr		= parent.CreateJob();
		attr.Init(
			nameV,
			memoV,
			jobVer,
			version,
			trackData,
			refPoints
		);

		return attr;
	}

	private static string	UniqueName( List<Job> jobs, string vName )
	{
		// This local function returns the first job whose Name equals the given text, or null when
		// no job has that name.
		Job	Jobs( string name )
		{
			return jobs.Find( (d) => d.Name == name );
		}

		string		rName	= vName;
		var			index	= 1;
		while( Jobs( rName ) != null )
		{
			// The suffix is always added to the original vName, not to the last candidate, so
			// suffixes never pile up. For example, if "Survey" and "Survey-001" already exist, the
			// loop yields "Survey-002".
			rName		= string.Format( "{0}-{1:000}", vName, index++ );
		}
		return rName;
	}

	public static string	ReadJobName( TrackSurveyData parent, XmlDocument doc )
	{
		var name		= GetAttributeValue( (XmlElement)doc.DocumentElement.SelectSingleNode( StringTable.Get( 29938 ) ), "Name" );
		name				= UniqueName
			( parent.Jobs, name );
		return name;
	}

	public static string	GetAttributeValue( XmlElement node, string atrName )
	{
		if( node == null )
		{
			return null;
		}

		var att			= node.GetAttributeNode( atrName );
		if( att == null )
		{
			return null;
		}
		return att.Value;
	}
}
