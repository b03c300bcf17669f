/*
 * Converts the Cylenix station setups of an XML job export into track-survey totalstation setups
 * and attaches their backsights, observations, resection errors and residuals. ImportSetups fixes
 * the order: it loads targets and station setups and parses backsight records once from the point
 * source's node maps. It then converts each station and matches its backsights by name against the
 * records carrying its setup id. Afterwards it attaches errors by setup name and residuals by an
 * id resolved through the point source, and overwrites backsight dimensions from same-named
 * residuals, all through the shared result dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Xml;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Util;

internal class TrackSurveyImporter {
    /// <summary>
    /// Collects one name per node matched under the document root, in document order; duplicates
    /// are kept and the list is empty when nothing matches.
    /// </summary>
    internal static List<AlneLor.Data.Cylenix.Import.JobXml.Types.StrName> ReadNameList( XmlDocument doc ){
        List<AlneLor.Data.Cylenix.Import.JobXml.Types.StrName> names = new List<AlneLor.Data.Cylenix.Import.JobXml.Types.StrName>();
        foreach( XmlElement node in doc.DocumentElement.SelectNodes(StringTable.pao(30283))) {
            AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrName) XmlValues.GetNodeValue(node[StringTable.pao(30314)]);
            names.Add(name);
        }
        return names;
    }
    internal static Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> ImportSetups(AlneLor.Data.DataFactory df, System.Xml.XmlDocument doc, AlneLor.Data.TrackSurvey.Job job, IPointSource pointSource ) {
		/* result
			setup ids as keys, the converted totalstation setups as values
		 */
		var result = new Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup>();
		// Targets are loaded first because both the station setup builder and the backsight parser
		// take them as input.
		var origTargets = TargetImporter2.LoadTargets( df, doc );
		var setupImporter = new StationSetupImporter();
		var stationSetups = setupImporter.CreateStationSetups( doc, origTargets , pointSource , df );
		/* records
			backsight records keyed by setup id and backsight name
		 */
		Dictionary<TrackSurveyImporter.BacksightKey , AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> records = ReadBacksightRecords( df, pointSource, origTargets, result );
		// The backsight records were read while result was still empty, so the parser received an
		// empty destination dictionary; this loop then fills that same instance.
		foreach( var entry in stationSetups ) {
			// The key goes through string to StrID so it has the id type used by result and by
			// FilterBySetup.
			AlneLor.Data.Cylenix.Import.JobXml.Types.StrID setupId = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrID)(string)entry.Key;
			AlneLor.Data.Cylenix.BasicStationSetup station = entry.Value;
			AlneLor.Data.TrackSurvey.TotalstationSetup setup = ConvertSetup( df, job, station );
			result[ setupId ] = setup;
			// Only records whose SetupID equals this setup's id are kept, so backsights with the
			// same name at different setups do not mix.
			var setupRecords = FilterBySetup( records , setupId );
			foreach( AlneLor.Data.Cylenix.BackSight backsight in station.BackSights ){
				ConvertBacksight( df, setup, backsight, setupRecords );
			}
		}
		// These three passes must follow the loop: errors and residuals look up converted setups
		// in result, and ApplyBacksightDimensions reads the residuals stored by
		// ApplyResectionResiduals.
		ApplyResectionErrors( df, doc, result );
		ApplyResectionResiduals( df, doc, result, pointSource );
		ApplyBacksightDimensions( df, result );
		return result;
	}
	internal static void ApplyResectionErrors(AlneLor.Data.DataFactory df, System.Xml.XmlDocument doc, System.Collections.Generic.Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> setups ){
		// A node whose name matches no converted setup is skipped; when several setups share that
		// name, the first one found by FindSetupByName receives the errors.
		foreach( XmlElement node in doc.DocumentElement.SelectNodes(StringTable.pao(30334)) ) {
			var parsed = ParseResectionErrors( node );
			AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name = parsed.name;
			AlneLor.Data.TrackSurvey.Types.ResectionErrorValues errors = parsed.errors;
			AlneLor.Data.TrackSurvey.TotalstationSetup setup = FindSetupByName(setups, (string)name );
			if( setup == null ){
				continue;
			}
			df.TrackSurveyData.SetResectionStandardErrors(setup, errors);
		}
	}
	private static (AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name, AlneLor.Data.TrackSurvey.Types.ResectionErrorValues errors) ParseResectionErrors(System.Xml.XmlElement node ){
		AlneLor.Data.Cylenix.Import.JobXml.Types.Distance first = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(node[StringTable.pao(30375)], Double.NaN );
		AlneLor.Data.Cylenix.Import.JobXml.Types.Distance second = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(node[StringTable.pao(30388)], Double.NaN );
		AlneLor.Data.Cylenix.Import.JobXml.Types.Distance third = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(node[StringTable.pao(30402)], Double.NaN );
		// The three distances are cast back to Double and passed in read order, with NaN given as
		// each one's default.
		AlneLor.Data.TrackSurvey.Types.ResectionErrorValues errors = new AlneLor.Data.TrackSurvey.Types.ResectionErrorValues(
			(Double)first, (Double)second, (Double)third
		);
		// The loop body returns on its first pass, so only the immediate parent is read for the
		// setup name; when that parent is not an XmlElement, such as a node directly under the
		// XmlDocument, the returned name is null.
		for( System.Xml.XmlElement? parentNode = node.ParentNode as System.Xml.XmlElement; parentNode != null; parentNode = parentNode.ParentNode as System.Xml.XmlElement) {
			return (
				(AlneLor.Data.Cylenix.Import.JobXml.Types.StrName) XmlValues.GetNodeValue(parentNode[StringTable.pao(30443)]),
				errors
			);
		}
		return (null , errors );
	}
	private static AlneLor.Data.TrackSurvey.TotalstationSetup FindSetupByName(System.Collections.Generic.Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> setups, string name ){
		// Linear scan in dictionary enumeration order; string equality is ordinal and
		// case-sensitive, and the null-conditional keeps a null entry from throwing.
		foreach(AlneLor.Data.Cylenix.Import.JobXml.Types.StrID id in setups.Keys){
			AlneLor.Data.TrackSurvey.TotalstationSetup setup = setups[id];
			if( setup?.Name == name ) {
				return setup;
			}
		}
		return null;
	}
	private static void ApplyResectionResiduals( AlneLor.Data.DataFactory df, System.Xml.XmlDocument doc, System.Collections.Generic.Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> setups, IPointSource pointSource ){
		// Each residual node names its setup indirectly: FindSetupById resolves its id through the
		// point source, and nodes whose setup is not found are skipped without creating a
		// residual.
		foreach( XmlElement node in doc.DocumentElement.SelectNodes(StringTable.pao(30438)) ) {
			AlneLor.Data.Cylenix.Import.JobXml.Types.StrID id = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrID)XmlValues.GetNodeValue(node[StringTable.pao(2322)]);
			AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrName)XmlValues.GetNodeValue(node[StringTable.pao(2340)]);
			// The dimension text becomes 3, 2, 1 or 0 here, and ApplyBacksightDimensions later
			// turns that number into XYZ, XY, Z or None through ToPointDimension.
			int dimension = ParseResectionDimension((AlneLor.Data.Cylenix.Import.JobXml.Types.StrName)XmlValues.GetNodeValue(node[StringTable.pao(2362)]));
			AlneLor.Data.TrackSurvey.Util.GridResidual gridResidual = ParseGridResidual( node );
			AlneLor.Data.TrackSurvey.Util.AngleResidual angleResidual = ParseAngleResidual( node );
			AlneLor.Data.TrackSurvey.TotalstationSetup setup = FindSetupById(pointSource, id, setups);
			if( setup == null ){
				continue;
			}
			df.TrackSurveyData.CreateResectionResidual().Init(setup, (string)name, gridResidual, angleResidual, dimension);
		}
	}
	private static int ParseResectionDimension( AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name ){
		// Compares the text against three table strings in turn; any other text yields 0, which
		// ToPointDimension maps to None.
		bool matches = (string)name == StringTable.pao(2397);
		if( matches ){
			return 3;
		}
		if( (string)name == StringTable.pao(2407)) {
			return 2;
		}
		if( (string)name == StringTable.pao(2424) ) {
			return 1;
		}
		return 0;
	}
	private static AlneLor.Data.TrackSurvey.TotalstationSetup FindSetupById( IPointSource pointSource, AlneLor.Data.Cylenix.Import.JobXml.Types.StrID id, System.Collections.Generic.Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> setups ){
		// The id must be a key of the point source's pnh map; a child of the node found there
		// supplies the setup id that is then looked up in setups, and either lookup failing
		// returns null.
		bool known = pointSource.pnh.ContainsKey( (AlneLor.Data.Cylenix.Import.JobXml.Types.StrID) id );
		if( known ) {
			AlneLor.Data.Cylenix.Import.JobXml.Types.StrID setupId = (AlneLor.Data.Cylenix.Import.JobXml.Types.StrID) XmlValues.GetNodeValue(pointSource.pnh[(AlneLor.Data.Cylenix.Import.JobXml.Types.StrID) id][StringTable.pao(2443)]);
			if( setups.ContainsKey(setupId) ) {
				return setups[setupId];
			}
		}
		return null;
	}
	private static AlneLor.Data.TrackSurvey.Util.GridResidual ParseGridResidual(System.Xml.XmlElement node){
		AlneLor.Data.TrackSurvey.Util.GridResidual residual = new AlneLor.Data.TrackSurvey.Util.GridResidual();
		// This for loop runs at most once because it sets parentNode to null after the first pass;
		// when the child is absent, the residual keeps the values its constructor gave it.
		for( System.Xml.XmlElement? parentNode = node.SelectSingleNode(StringTable.pao(2433)) as System.Xml.XmlElement; parentNode != null; parentNode = null ) {
			residual.North = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(parentNode[StringTable.pao(2452)], Double.NaN );
			residual.East = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(parentNode[StringTable.pao(2473)], Double.NaN );
			residual.Elevation = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(parentNode[StringTable.pao(2495)], Double.NaN );
		}
		return residual;
	}
	private static AlneLor.Data.TrackSurvey.Util.AngleResidual ParseAngleResidual(System.Xml.XmlElement node){
		AlneLor.Data.TrackSurvey.Util.AngleResidual residual = new AlneLor.Data.TrackSurvey.Util.AngleResidual();
		// Uses the same single-pass pattern as ParseGridResidual; both circle readings are read as
		// AngleInDeg and stored through their Gon property, while the slope distance stays a
		// Distance.
		for( System.Xml.XmlElement? parentNode = node.SelectSingleNode(StringTable.pao(2480)) as System.Xml.XmlElement; parentNode != null; parentNode = null ) {
			residual.CircleHz = ((AlneLor.Data.Cylenix.Import.JobXml.Types.AngleInDeg) XmlValues.GetNodeValue(parentNode[StringTable.pao(2498)], Double.NaN )).Gon;
			residual.CircleV = ((AlneLor.Data.Cylenix.Import.JobXml.Types.AngleInDeg) XmlValues.GetNodeValue(parentNode[StringTable.pao(2513)], Double.NaN )).Gon;
			residual.SlopeDistance = (AlneLor.Data.Cylenix.Import.JobXml.Types.Distance) XmlValues.GetNodeValue(parentNode[StringTable.pao(2530)], Double.NaN );
		}
		return residual;
	}
	private static void ApplyBacksightDimensions( AlneLor.Data.DataFactory df, System.Collections.Generic.Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> setups ){
		// Reads back, per setup, the residuals that ApplyResectionResiduals stored in the data
		// store; the dimension set here replaces the one CreateSetupBacksight took from the
		// Cylenix backsight.
		foreach( var entry in setups ) {
			AlneLor.Data.TrackSurvey.TotalstationSetup setup = entry.Value;
			System.Collections.Generic.List<AlneLor.Data.Cylenix.SetupBacksight> backsights = setup.GetBacksights();
			foreach( AlneLor.Data.TrackSurvey.ResectionResidual residual in df.TrackSurveyData.GetResectionResiduals(setup)){
				// Residuals and backsights are matched only by name; an unmatched residual is
				// ignored, and if two residuals share a name the later one wins.
				AlneLor.Data.Cylenix.SetupBacksight backsight = FindBacksight( backsights, residual.Name );
				if( backsight == null ) {
					continue;
				}
				backsight.PointDimension = ToPointDimension(residual.Dimension);
			}
		}
	}
	private static AlneLor.Data.Cylenix.SetupBacksight FindBacksight(System.Collections.Generic.List<AlneLor.Data.Cylenix.SetupBacksight> backsights, string name ){
		// Returns the first backsight whose name is ordinally equal, or null when none is.
		foreach( AlneLor.Data.Cylenix.SetupBacksight back in backsights ) {
			if( back.Name == name ) {
				return back;
			}
		}
		return null;
	}
	private static Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> FilterBySetup( Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> source, AlneLor.Data.Cylenix.Import.JobXml.Types.StrID setupId ) {
		Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> result = 
			new Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord>();
		// Builds a new dictionary instead of filtering in place, so the full record set stays
		// intact for the next setup.
		foreach( var backsightRecord in source ){
			TrackSurveyImporter.BacksightKey key = backsightRecord.Key;
			AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord value = backsightRecord.Value;
			if( value.SetupID.Equals(setupId)){
				result[key] = value;
			}
		}
		return result;
	}
	private static Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> ReadBacksightRecords(
		AlneLor.Data.DataFactory df,
		IPointSource pointSource,
		Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target> targets,
		Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.TrackSurvey.TotalstationSetup> destinations
	) {
		/* setupNodes
			id -> node
		 */
		Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, XmlElement> setupNodes = new Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, XmlElement>();
		// The three maps are copied into new dictionaries with explicit casts to the StrID and
		// StrName key types handed to the parser.
		foreach( var entry in pointSource.pnh ) {
			setupNodes[(AlneLor.Data.Cylenix.Import.JobXml.Types.StrID)entry.Key] = entry.Value;
		}
		/* nameNodes
			name -> node
		 */
		Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrName, XmlElement> nameNodes = new Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrName, XmlElement>();
		foreach( var entry in pointSource.png ) {
			nameNodes[(AlneLor.Data.Cylenix.Import.JobXml.Types.StrName)entry.Key] = entry.Value;
		}
		Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target> targetLookup = new Dictionary<AlneLor.Data.Cylenix.Import.JobXml.Types.StrID, AlneLor.Data.Cylenix.Target>();
		foreach( var entry in targets ) {
			targetLookup[(AlneLor.Data.Cylenix.Import.JobXml.Types.StrID)entry.Key] = entry.Value;
		}
		Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> records = 
			new Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord>();
		AlneLor.Data.TrackSurvey.Import.PointBacksightParser parser = new AlneLor.Data.TrackSurvey.Import.PointBacksightParser(df, setupNodes, nameNodes, destinations, targetLookup );
		// One record is read per setup node from pnh; BacksightKey defines no Equals or
		// GetHashCode, so every key is a distinct dictionary key and no record replaces another,
		// even when setup id and name are equal.
		foreach( var entry in setupNodes ) {
			AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord record = parser.ReadSingleBacksight(entry.Value);
			TrackSurveyImporter.BacksightKey key = new TrackSurveyImporter.BacksightKey( record.SetupID, record.Name );
			records[key] = record;
		}
		return records;
	}
	private static AlneLor.Data.TrackSurvey.TotalstationSetup ConvertSetup(
		AlneLor.Data.DataFactory df,
		AlneLor.Data.TrackSurvey.Job job,
		AlneLor.Data.Cylenix.BasicStationSetup src
	) {
		AlneLor.Data.Cylenix.Totalstation totalstation = TotalstationLoader.CloneTotalstation(df, src.TotalStation );
		AlneLor.Data.TrackSurvey.Weather weather = WeatherImporter.ConvertWeather(df, src.Weather );
		// The date is formatted with the invariant culture, so the stored string does not depend
		// on the machine's locale.
		String preciseDateString = src.Date.ToString(StringTable.pao(2548), CultureInfo.InvariantCulture);
		AlneLor.Data.TrackSurvey.Enums.EScaleType scale = AlneLor.Data.TrackSurvey.Enums.EScaleType.Free;
		// Only FIXED maps to Fixed; every other ScaleType becomes Free.
		if( src.ScaleType == AlneLor.ScaleFactorType.FIXED) {
			scale = AlneLor.Data.TrackSurvey.Enums.EScaleType.Fixed ;
		} else {
			scale = AlneLor.Data.TrackSurvey.Enums.EScaleType.Free ;
		}
		// BasicPoint takes east before north, unlike the north-first order of Target.Init in
		// TargetImporter.
		AlneLor.Data.Basic.BasicPoint location = new AlneLor.Data.Basic.BasicPoint(src.East, src.North, src.Elevation, src.Name);
		
		AlneLor.Data.TrackSurvey.TotalstationSetup setup = df.TrackSurveyData.CreateTotalstationSetup();
		setup.Init(
			job, location, src.StationCode, preciseDateString, src.ScaleFactor, scale, src.HzOrientation, 
			src.InstrumentHeight, src.ProjectionScale, totalstation, weather, src.ResecType );
		return setup;
	}
	private static void ConvertBacksight(AlneLor.Data.DataFactory df, AlneLor.Data.TrackSurvey.TotalstationSetup setup, AlneLor.Data.Cylenix.BackSight backsight, System.Collections.Generic.Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> records ){
		// The record is searched by name among the records already filtered to this setup; when
		// none matches, a new empty BacksightRecord is used and its ComputedGrid is passed on.
		var record = FindBacksightRecord( records, backsight.Name );
		/* setupBacksight
			abstract backsight - in this case the SetupBacksight (not the SetupObservation)
		 */
		var setupBacksight = CreateSetupBacksight( df, setup, backsight, record.ComputedGrid );
		// The observation is created after the backsight because it is initialized with the
		// created SetupBacksight.
		CreateSetupObservation( df, backsight, setupBacksight );
	}
	private static AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord FindBacksightRecord(System.Collections.Generic.Dictionary<TrackSurveyImporter.BacksightKey, AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord> records , string name ){
		// Returns the first record in enumeration order whose Name equals the backsight name.
		foreach( var entry in records ) {
			AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord record = entry.Value;
			/* the backsight is what we're converting */
			if( record.Name.Equals(name) ) {
				return record;
			}
		}
		return new AlneLor.Data.TrackSurvey.Import.PointBacksightParser.BacksightRecord();
	}
	private static BacksightCore CreateSetupBacksight( AlneLor.Data.DataFactory df, AlneLor.Data.TrackSurvey.TotalstationSetup setup, AlneLor.Data.Cylenix.BackSight backsight, AlneLor.Data.Basic.BasicPoint location ){
		// The setup is referenced by the object id DbMisc gives for it, not by the object itself.
		int setupId = AlneLor.Data.TrackSurvey.Ado.DbMisc.GetObjectId(setup);
		AlneLor.PointDimension dimension = GetBacksightDimension(backsight);
		// A new target is created from the factory and initialized from the backsight's target
		// before being handed to the new backsight.
		AlneLor.Data.Cylenix.Target target = df.Cylenix.CreateTarget();
		target.Init( backsight.Target );
		BacksightCore result = df.TrackSurveyData.CreateSetupBacksight() as BacksightCore;
		// The priority is fixed at Critical and the description is empty for every imported backsight.
		result.Setup( setupId, Priority.Critical, backsight.Name, string.Empty, backsight.East, backsight.North, backsight.Elevation, dimension, backsight.Enabled, target );
		return result;
	}
	private static void CreateSetupObservation(AlneLor.Data.DataFactory df, AlneLor.Data.Cylenix.BackSight backsight, BacksightCore setupBacksight){
		Double hz = backsight.HorCircle;
		Double v = backsight.VertCircle;
		int faceNumber = 1;
		AlneLor.Face face = GetFace(backsight);
		// The circle readings are passed twice, directly and through hz and v, which hold the same
		// values; the face number is always 1.
		df.Cylenix.CreateSetupObservation().Init((AlneLor.Data.Cylenix.SetupBacksight) setupBacksight, backsight.HorCircle, backsight.VertCircle, backsight.EdmDist, hz, v, face, faceNumber, backsight.Date);
	}
	private static AlneLor.Face GetFace(AlneLor.Data.Cylenix.BackSight backsight){
		// Only a stored value of 1 gives Face1; any other value, 0 included, gives Face2.
		if( backsight.Face != 1 ) {
			return AlneLor.Face.Face2;
		}
		return AlneLor.Face.Face1;
	}
	private static AlneLor.PointDimension GetBacksightDimension(AlneLor.Data.Cylenix.BackSight backsight) => ToPointDimension(backsight.Dimension);
	private static AlneLor.PointDimension ToPointDimension(int dimension){
		// Maps 1 to Z, 2 to XY and 3 to XYZ, and any other value to None; for example, the second
		// table string in ParseResectionDimension gives 2, which becomes XY.
		switch( dimension) {
			case 1: return AlneLor.PointDimension.Z;
			case 2: return AlneLor.PointDimension.XY;
			case 3: return AlneLor.PointDimension.XYZ;
		}
		return AlneLor.PointDimension.None;
	}

	/// <summary>
	/// Pairs a setup id with a backsight name as the records key; both are kept private and
	/// equality is by reference, so records are found by scanning their values, not by building a
	/// key.
	/// </summary>
	public class BacksightKey {
		private AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name;
		private AlneLor.Data.Cylenix.Import.JobXml.Types.StrID setupId;
		public BacksightKey(AlneLor.Data.Cylenix.Import.JobXml.Types.StrID setupId, AlneLor.Data.Cylenix.Import.JobXml.Types.StrName name) {
			this.setupId = setupId;
			this.name = name;
		}
	}
}
