/*
 * Imports a Cylenix REC measurement XML file into the measurement database in one forward pass of
 * an XmlTextReader. Import switches on element names and hands each section to a Read method that
 * consumes that element up to its end tag. Station, weather, trolley, target, alignment and
 * backsight records are created as soon as they are read, while measure points are buffered in
 * measurePoints. Insert flushes that buffer whenever a new station or profile section starts and
 * again at the end: it fills missing sensor chainages, sorts by chainage, restamps times and
 * creates the typed point records. Later ProfileCommand sections link scans to line points through
 * the hex id map that Insert fills, and a failed check marks the statistic and flags the grouped
 * update for undo.
 */
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Import;
using AlneLor.Data.CylenixRec.Misc;
using AlneLor.Data.Helper;

using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

using Format = System.Format;
// the measure data's alignment, not the design alignment of Data.Common
using Alignment = AlneLor.Data.CylenixRec.Alignment;

/// <summary>
/// Keeps the parsing state of one import in fields shared by all Read methods. Import recreates the
/// point buffer, the id map and the statistic on each call, but currentProfiler, hasTargetUserData
/// and fileProjectSettings keep their values from earlier reads until they are overwritten.
/// </summary>
class CylenixRecImporter : IDisposable {
	/// <summary>
	/// Marks a missing numeric value. Most NaN parse results are replaced by it, and chainage and
	/// offset fields are compared against it with Equals to decide whether a point has a usable
	/// value.
	/// </summary>
	private const double NoValue = 100000000.0;

	NumberFormatInfo numberFormat = new NumberFormatInfo( );
	private XmlTextReader xmlReader;
	private string xmlFilePath;
	private BasicProjectSettings dbProjectSettings;
	private BasicProjectSettings fileProjectSettings;
	private Trolley currentTrolley;
	private Profiler currentProfiler;
	/// <summary>
	/// Maps the hex id parsed from a measure point's Timestamp attribute to the line point that
	/// Insert created for it. ReadProfileCommand looks scans up here, so it only finds line points
	/// that were flushed before the ProfileCommand was read.
	/// </summary>
	private Dictionary<int, LineMeasurePoint> lineMeasurePoints;
	/// <summary>
	/// Holds the points of the current station until Insert writes and then replaces the list;
	/// ReadMeasurePoint appends to it.
	/// </summary>
	private List<SurveyPoint2> measurePoints;
	/// <summary>
	/// Message of the exception thrown when a ProfileCommand's Type, ID and Data elements arrive in
	/// an order that cannot be used.
	/// </summary>
	private string scanErrorMessage = StringTable.ToApm( 151272 );
	private RecImportSettings importSettings;
	/// <summary>
	/// Import replaces this instance, so the counters and error state always describe the latest
	/// call.
	/// </summary>
	private RecImportStatistic statistic = new RecImportStatistic( );
	/// <summary>
	/// Set by ReadTarget and read by GetTargetOrDefault during Insert, so it reflects the last
	/// Target element read before the flush, not necessarily the target of each point.
	/// </summary>
	private bool hasTargetUserData;
	/// <summary>
	/// Kept so that Insert can create fallback targets through GetTargetOrDefault without needing
	/// an extra parameter.
	/// </summary>
	private DataFactory dataFactory;

	/// <summary>
	/// The database settings stored here are what GovernProjectSettings compares the file's
	/// ProjectParameters against.
	/// </summary>
	public CylenixRecImporter( BasicProjectSettings bps ) {
		xmlFilePath = "";
		numberFormat.NumberDecimalSeparator = StringTable.ToApm( 147718 );
		dbProjectSettings = bps;
	}

	/// <summary>
	/// Resets the id map, then reports whether the path exists and is recognised as a REC measure
	/// file. The reader is created even when the result is false, so callers decide from the return
	/// value whether to continue with Import.
	/// </summary>
	public bool OpenMeasureFile( string impXmlFilePath ) {
		this.xmlFilePath = impXmlFilePath;
		lineMeasurePoints = null;
		lineMeasurePoints = new Dictionary<int, LineMeasurePoint>();
		bool isCylenixRecFile;
		// Checking existence first means a missing path yields false without asking the recognizer
		// to open the file.
		if ( File.Exists( xmlFilePath ) ) {
			isCylenixRecFile = MeasureXmlFile.IsCylenixRecMeasFile( xmlFilePath );
		} else {
			isCylenixRecFile = false;
		}

		this.xmlReader = new XmlTextReader( xmlFilePath );
		// With no resolver, external resources such as DTDs referenced from the file are not
		// fetched.
		this.xmlReader.XmlResolver = null;
		this.xmlReader.Normalization = true;
		return isCylenixRecFile;
	}

	/// <summary>
	/// Closes and releases the reader; calling it again, or calling Dispose afterwards, does
	/// nothing because the field is set to null. The result is always true.
	/// </summary>
	public bool CloseMeasureFile( ) {
		bool success = true;

		if ( this.xmlReader != null ) {
			this.xmlReader.Close( );
			this.xmlReader = null;
		}

		return success;
	}

	/// <summary>
	/// Drives the whole import. It reads elements in document order, so a point is attached to the
	/// station, weather, trolley, target and alignment most recently seen before it. The given
	/// reader becomes the shared xmlReader field that every Read method advances, and it is
	/// expected to be positioned before the content.
	/// </summary>
	public RecImportStatistic Import( DataFactory df, RecImportSettings ris, string xmlFilePath, XmlTextReader xtr ) {
		dataFactory = df;
		// A fresh statistic per call keeps the counts of an earlier import from carrying over.
		statistic = new RecImportStatistic( true );
		importSettings = ris;

		this.xmlFilePath = xmlFilePath;
		this.xmlReader = xtr;
		// Both collections are recreated so that no points or line ids from a previous call leak
		// into this job.
		lineMeasurePoints = new Dictionary<int, LineMeasurePoint>( );
		measurePoints = new List<SurveyPoint2>( );

		bool profileCommandFound = false;

		CylenixRecMeasureData gemd = df.CylenixRecData.MeasureData;
		CylenixData gd = df.Cylenix;

		// All records created inside this block belong to one group update; setting Undo on it
		// below is how a failed import discards everything written so far.
		using ( GroupUpdate groupUpdate = new GroupUpdate( df ) ) {
			Job job = gemd.CreateJob( ris.Name, RecMeasDataSource.TRACK );
			Station station = null;
			Weather weather = null;
			// Starts with the trolley from the settings; a readable TrolleyDataState element later
			// replaces it, and an unreadable one leaves it unchanged.
			currentTrolley = ris.DefaultTrolley;
			TrolleyOrientation trolleyOrientation = null;
			Alignment alignment = null;
			Target tg = null;

			// Each Read method consumes its element up to the matching end tag, so after it
			// returns this loop continues with the next sibling element.
			while ( this.xmlReader.Read( ) ) {
				// End elements are skipped here as well, so the switch below only sees start
				// elements and text, and text nodes fall into the default branch.
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}

				switch ( xmlReader.Name ) {
					case "ProjectParameters":
						// check params
						if ( !this.GovernProjectSettings( xmlReader ) ) {
							this.statistic.ImportOk = false;
							this.statistic.LastError = XmlImportErrorCode.WRONGPROJECTSETTINGS;
						}
						break;
					case "ResectionParameters":
						// write measure points of actual Station
						if ( this.measurePoints.Count > 0 ) {
							this.Insert( station, weather, this.currentTrolley, alignment, gemd );
						}
						// Read the new Station
						station = this.ReadStation( gemd, job, weather, this.xmlReader );
						if ( station != null ) {
							this.statistic.ImportedStations++;
						} else {
							this.statistic.UnimportedStations++;
						}
						break;
					case "WeatherProperties":
						weather = this.ReadWeather( gemd, gd, this.xmlReader );
						break;
					case "StationTransition":
						tg = this.ReadTarget( gemd, gd, xmlReader );
						break;
					case "TrolleyDataState":
						Trolley tr = this.ReadTrolley( gemd, gd, xmlReader );
						// A null result leaves the previous trolley in place and is only counted
						// as unimported.
						if ( tr != null ) {
							this.currentTrolley = tr;
							this.statistic.ImportedTrolleys++;
						} else {
							this.statistic.UnimportedTrolleys++;
						}
						break;
					case "TrolleyOrientationPoints":
						trolleyOrientation = this.ReadTrolleyOrientation( gemd, gd, xmlReader );
						break;
					case "Backsight":
						this.ReadBackSight( station, tg, weather, gemd, gd, xmlReader );
						break;
					case "PointMeasureState":
						alignment = this.ReadAlignment( gemd, xmlReader );
						break;
					case "MeasurePointData":
						// After ProfileBegin, and after any failure, further point elements are
						// ignored and the reader simply moves on past them.
						if ( profileCommandFound||!statistic.ImportOk ) {
							break;
						}
						XmlImportErrorCode errorCode = this.ReadMeasurePoint( station, weather, this.currentTrolley, trolleyOrientation, this.currentProfiler, tg, alignment, gemd, xmlReader );
						if ( errorCode != XmlImportErrorCode.NOERROR ) {
							this.statistic.ImportOk = false;
							this.statistic.LastError = errorCode;
						}
						break;
					case "ProfileBegin":
						// write measure points of actual Station
						if ( this.measurePoints.Count > 0 ) {
							this.Insert( station, weather, this.currentTrolley, alignment, gemd );
						}
						profileCommandFound = true;
						break;
					case "ProfileCommand":
						this.ReadProfileCommand( job, gemd, gd, xmlReader );
						break;
					default:
						break;
				}

				// Stops reading at the first failure and flags the group update for undo; nothing
				// after the failing element is processed.
				if ( !statistic.ImportOk ) {
					groupUpdate.Undo = true;
					break;
				}
			}

			// write measure points of last Station
			if ( this.measurePoints.Count > 0 && statistic.ImportOk ) {
				this.Insert( station, weather, this.currentTrolley, alignment, gemd );
			}

			// A file that ends without a usable station, meaning the last ResectionParameters
			// produced none or none appeared at all, fails the whole import.
			if ( station == null ) {
				statistic.ImportOk = false;
				groupUpdate.Undo = true;
			}
		}

		return statistic;
	}

	/// <summary>
	/// Removes unwanted characters from a value, escapes it and trims it
	/// </summary>
	private string Enum_ToDecimal( string value ) {
		// The two removed substrings come from the string table; the result is then escaped and
		// trimmed, in that order.
		return DataChecker.SQLEscape( value.Replace( StringTable.ToApm( 147861 ), "" ).Replace( StringTable.ToApm( 147859 ), "" ) ).Trim( );
	}

	/// <summary>
	/// PointClassification ToPointClassification( string value )
	/// </summary>
	private PointClassification Enum_ToPointClassification( string point_cl ) {
		// The raw value goes through Enum_ToDecimal first, so only the trimmed, escaped text is
		// matched. Matching is case-sensitive, and any unlisted text returns NO_INIT, which
		// ReadMeasurePoint then reports as BADFORMAT.
		string cl = this.Enum_ToDecimal( point_cl );

		PointClassification point_classification = PointClassification.NO_INIT;
		switch ( cl ) {
			case "LINE":
				point_classification = PointClassification.LINE;
				break;
			case "TOPO":
				point_classification = PointClassification.TOPO;
				break;
			case "SENSOR":
				point_classification = PointClassification.SENSOR;
				break;
			case "CONSTRAINT":
				point_classification = PointClassification.CONSTRAINT;
				break;
			case "POLE":
				point_classification = PointClassification.POLE;
				break;
			case "PROFILE":
				point_classification = PointClassification.PROFILE;
				break;
			case "CONTROL":
				point_classification = PointClassification.CONTROL;
				break;
			// The file spelling CALIBRATE maps to CALIBRATION and SSGCVALUES maps to GC_VALUES;
			// every other accepted value has the same name on both sides.
			case "CALIBRATE":
				point_classification = PointClassification.CALIBRATION;
				break;
			case "SSGCVALUES":
				point_classification = PointClassification.GC_VALUES;
				break;
			default:
				point_classification = PointClassification.NO_INIT;
				break;
		}

		return point_classification;
	}

	/// <summary>
	/// Interpolates the missing chainage of sensor points between the
	/// neighbouring line points
	/// </summary>
	private void FindMaxUtmChainageLine( ) {
		// Example: previous line point at chainage 100 and offsets (0,0), next at chainage 110 and
		// offsets (3,4), giving lineDistance 5; a sensor at (1.5,2) has pointDistance 2.5 and gets
		// 100 + 2.5/5 * 10 = 105. Distance is measured from the previous point only, so a sensor
		// off the connecting line still gets a value.
		for ( int i = 0; i < measurePoints.Count; i++ ) {
			SurveyPoint2 xsr = measurePoints[i];
			// Only sensor points whose chainage is still the NoValue sentinel are filled; other
			// points and sensors that already have a chainage are left as read.
			if ( xsr.Classification != PointClassification.SENSOR || !xsr.Geometry.ErrorThree.Equals( NoValue ) ) {
				continue;
			}
			SurveyPoint2 previous = null;
			SurveyPoint2 next = null;
			// The neighbours are the nearest line points before and after in file order, not in
			// chainage order, because this runs before Insert sorts.
			for ( int j = i - 1; j >= 0; j-- ) {
				if ( measurePoints[j].Classification == PointClassification.LINE ) {
					previous = measurePoints[j];
					break;
				}
			}
			for ( int j = i + 1; j < measurePoints.Count; j++ ) {
				if ( measurePoints[j].Classification == PointClassification.LINE ) {
					next = measurePoints[j];
					break;
				}
			}
			// A sensor is left at NoValue when either neighbour is missing or any of the chainages
			// or offsets involved is itself NoValue.
			if ( previous == null || next == null
				|| previous.Geometry.ErrorThree.Equals( NoValue ) || next.Geometry.ErrorThree.Equals( NoValue )
				|| previous.Offsets.LimitOne.Equals( NoValue ) || previous.Offsets.LimitTwo.Equals( NoValue )
				|| next.Offsets.LimitOne.Equals( NoValue ) || next.Offsets.LimitTwo.Equals( NoValue )
				|| xsr.Offsets.LimitOne.Equals( NoValue ) || xsr.Offsets.LimitTwo.Equals( NoValue ) ) {
				continue;
			}
			double dx = next.Offsets.LimitOne - previous.Offsets.LimitOne;
			double dy = next.Offsets.LimitTwo - previous.Offsets.LimitTwo;
			double lineDistance = Math.Sqrt( dx * dx + dy * dy );
			dx = xsr.Offsets.LimitOne - previous.Offsets.LimitOne;
			dy = xsr.Offsets.LimitTwo - previous.Offsets.LimitTwo;
			double pointDistance = Math.Sqrt( dx * dx + dy * dy );
			double chainageDiff = next.Geometry.ErrorThree - previous.Geometry.ErrorThree;
			// When both line points sit within a millimetre of each other, the division is skipped
			// and the sensor keeps NoValue.
			if ( Math.Abs( lineDistance ) > 0.001 ) {
				xsr.Geometry.ErrorThree = previous.Geometry.ErrorThree + pointDistance / lineDistance * chainageDiff;
			}
		}
	}

	/// <summary>
	/// Insert gemessene Daten (Messpunkte, Standpunkt, Wetter und Rollwagen) 
	/// in die Datenbank ein.
	/// </summary>
	/// <param name="station">Information ueber den Standpunkt</param>
	/// <param name="weather">Information ueber das Wetter</param>
	/// <param name="trolley">Daten ueber den Rollwagen</param>
	/// <param name="alignment">Rohdaten Einmessung</param>
	/// <param name="gemd">Zugriff auf Tabelle MSPKT</param>
	/// <returns>True wenn alle Daten erfolgreich in die Datenbank eingefuegt wurden
	/// ansonsten <b>False</b></returns>
	/// <exception>
	/// GeoDbException
	/// </exception>
	private bool Insert( Station station, Weather weather, Trolley trolley, Alignment alignment, CylenixRecMeasureData gemd ) {
		// Returns true at once for an empty buffer. Otherwise it creates records for all buffered
		// points of one station and finally replaces the buffer with an empty list, so each point
		// is written once. Sensor chainages must be filled first, because the sort and the LINE
		// NoValue test below both depend on them.
		if ( measurePoints.Count == 0 ) {
			return true;
		}

		// Fixed floor for the new timestamps; the loop below raises it to the latest usable point
		// time.
		DateTime minDt = new DateTime( 2001, 1, 1, 00, 00, 00 );

		FindMaxUtmChainageLine();
		for ( int i = 0; i < measurePoints.Count; i++ ) {
			SurveyPoint2 xsr = measurePoints[i];
			// Only timestamps passing the year check and later than the current floor raise it, so
			// the first new stamp equals the newest point time in the batch.
			if ( xsr.Timestamp.Year >= 2000  && xsr.Timestamp > minDt ) {
				minDt = xsr.Timestamp;
			}
		}
		// Points that are not valid poles are kept aside and appended after the sort unchanged, so
		// only the remaining points are ordered by chainage.
		List<SurveyPoint2> profileOnlyList = measurePoints.FindAll( delegate( SurveyPoint2 xsr ) { return !xsr.IsValidPole( ); } ); 
		measurePoints.RemoveAll( delegate( SurveyPoint2 xsr ) { return !xsr.IsValidPole( ); } );
		bool changed = false;
		// Bubble sort by ascending chainage: passes repeat until one makes no swap. Because only
		// strictly greater pairs are swapped, points with equal chainage keep their file order.
		do {
			bool swaped = false;
			for ( int i = 1; i < measurePoints.Count; i++ ) {
				SurveyPoint2 xsr0 = measurePoints[i - 1];
				SurveyPoint2 xsr1 = measurePoints[i];
				if ( xsr0.Geometry.ErrorThree > xsr1.Geometry.ErrorThree ) {
					measurePoints[i - 1] = xsr1;
					measurePoints[i] = xsr0;
					swaped = true;
				}
			}
			if ( !swaped ) {
				changed = true;
			}
		} while ( !changed );
		if ( profileOnlyList != null ) {
			for ( int i = 0; i < profileOnlyList.Count; i++ ) {
				SurveyPoint2 xsr = profileOnlyList[i];
				measurePoints.Add( xsr );
			}
		}

		// timeList keeps each point's original time in final order, while correspondingTimeList
		// and replaced record the time it is written under. The profile pass below uses these
		// parallel lists to map an original time to its new one.
		List<DateTime> timeList = new List<DateTime>();
		List<DateTime> correspondingTimeList = new List<DateTime>();
		List<bool> replaced = new List<bool>();
		for ( int i = 0; i < measurePoints.Count; i++ ) {
			SurveyPoint2 xsr = measurePoints[i];
			timeList.Add( xsr.Timestamp );
			correspondingTimeList.Add( xsr.Timestamp );
			replaced.Add( false );
		}

		// Profile points are not written in this loop; they are only noted here so the second pass
		// can attach them to line points.
		bool hasOldSSPointsToImport = false;
		for ( int i = 0; i < measurePoints.Count; i++ ) {
			SurveyPoint2 xsr = measurePoints[i];
			if ( xsr.Classification == PointClassification.PROFILE ) {
				hasOldSSPointsToImport = true;
			} else if ( xsr.Classification == PointClassification.LINE && xsr.Geometry.ErrorThree.Equals( NoValue ) ) {
				correspondingTimeList[i] = new DateTime( 1955, 1, 1, 00, 00, 00 );
				replaced[i] = true;
			} else {
				// Each written point gets a new unique time two seconds after the previous one.
				// Example: newest point time 10:00:00 gives the first written point 10:00:00 and
				// the second 10:00:02.
				xsr.Timestamp = minDt;
				correspondingTimeList[i] = minDt;
				replaced[i] = true;
				minDt = minDt.AddSeconds( 2 );

				switch ( xsr.Classification ) {
					case PointClassification.LINE:
						LineMeasurePoint lmp = gemd.CreateLineMeasurePoint( );
						lmp.Init( station, weather, trolley, xsr.Orientation, xsr.SightTarget, null, alignment, xsr.Label, xsr.Note, xsr.Code, xsr.Timestamp, xsr.IsMarked,
							xsr.Offsets.LimitOne, xsr.Offsets.LimitTwo, xsr.Offsets.LimitThree,
							xsr.Measurements.CutoffThree, xsr.Measurements.CutoffOne, xsr.Measurements.CutoffTwo,
							NoValue, NoValue, NoValue,
							xsr.Geometry.ErrorThree, xsr.Geometry.ErrorThree, xsr.Geometry.ErrorOne, xsr.Geometry.ErrorTwo, 0, 0, 0, 0,
							0, 0, xsr.Geometry.ErrorFour, xsr.Geometry.ErrorFive, xsr.PointKind );
						this.statistic.ImportedLinepoints++;
						// The line point is registered under its hex id for ReadProfileCommand;
						// Dictionary.Add throws on an id that is already present, including one
						// from an earlier station in the same import.
						this.lineMeasurePoints.Add( xsr.Index, lmp );
						break;
					case PointClassification.TOPO:
						gemd.CreateTopoMeasurePoint( ).Init( station, weather, trolley, xsr.Orientation, xsr.SightTarget, alignment, xsr.Label,
							xsr.Note, xsr.Code, xsr.Timestamp, xsr.IsMarked,
							xsr.Offsets.LimitOne, xsr.Offsets.LimitTwo, xsr.Offsets.LimitThree,
							xsr.Measurements.CutoffThree, xsr.Measurements.CutoffOne, xsr.Measurements.CutoffTwo );
						this.statistic.ImportedTopopoints++;
						break;
					// Sensor points are written without a statistic counter, unlike line, topo and
					// control points.
					case PointClassification.SENSOR:
						gemd.CreateSensorMeasurePoint( ).Init( station, weather, trolley, xsr.Orientation, xsr.SightTarget, alignment, xsr.Label,
							xsr.Note, xsr.Code, xsr.Timestamp, xsr.IsMarked, xsr.Measurements.CutoffThree,
							xsr.Measurements.CutoffOne, xsr.Measurements.CutoffTwo, xsr.Geometry.ErrorThree, xsr.Geometry.ErrorThree, xsr.Geometry.ErrorOne, xsr.Geometry.ErrorTwo );
						break;
					case PointClassification.CONTROL:
						gemd.CreateControlMeasurePoint( ).Init( station, weather, trolley, xsr.Orientation, xsr.SightTarget, alignment, xsr.Label,
							xsr.Note, xsr.Code, xsr.Timestamp, xsr.IsMarked,
							xsr.Offsets.LimitOne, xsr.Offsets.LimitTwo, xsr.Offsets.LimitThree,
							xsr.Measurements.CutoffThree, xsr.Measurements.CutoffOne, xsr.Measurements.CutoffTwo,
							xsr.Scan.SpreadOne, xsr.Scan.SpreadTwo, xsr.Scan.SpreadThree,
							xsr.Calibrated.SearchLimitOne, xsr.Calibrated.SearchLimitTwo, xsr.Calibrated.SearchLimitThree );
						this.statistic.ImportedControlpoints++;
						break;
					// Other classifications, such as CALIBRATION and GC_VALUES, still take part in
					// restamping but are not written here.
					default:
						break;
				}
			}
		}

		// For each profile point, the line point it belongs to is found through the time mapping:
		// the first replaced entry whose original time equals the profile time gives the new time,
		// and the station's line point with that Date is used.
		if ( hasOldSSPointsToImport ) {
			for ( int i = 0; i < measurePoints.Count; i++ ) {
				SurveyPoint2 xsr = measurePoints[i];
				if ( xsr.Classification == PointClassification.PROFILE ) {
					// Despite its name, the flag stays true when no matching line point is found
					// and a new one must be created; it turns false only on a match.
					bool foundCorrespondingLinepoint = true;
					int found = -1;
					DateTime time = new DateTime( 1960, 1, 1, 00, 00, 00 );
					for ( int j = 0; j < timeList.Count; j++ ) {
						if ( replaced[j] && xsr.Timestamp == timeList[j] ) {
							found = j;
							time = correspondingTimeList[j];
							break;
						}
					}
					LineMeasurePoint lmp = null;
					// When no entry matched, time keeps its placeholder value and the station list
					// is not searched at all.
					if ( found >= 0 ) {
						List<LineMeasurePoint> LMPList = station.LineMeasurePoints;
						for ( int j = 0; j < LMPList.Count; j++ ) {
							lmp = LMPList[j];
							// If the list ends without a match, lmp holds the last element, but
							// the flag is still true, so it is replaced by a new line point below.
							if ( lmp.Date == time ) {
								foundCorrespondingLinepoint = false;
								break;
							}
						}
					}
					ProfileMeasurePoint pmp = gemd.CreateProfileMeasurePoint( );
					// The line point made for an unmatched profile point has no station and always
					// uses the Normal point type.
					if ( foundCorrespondingLinepoint ) {
						lmp = gemd.CreateLineMeasurePoint( );
						Station st = null;
						lmp.Init( st, weather, trolley, xsr.Orientation, xsr.SightTarget, null, alignment, xsr.Label, 
							xsr.Note, xsr.Code, xsr.Timestamp, xsr.IsMarked,
							xsr.Offsets.LimitOne, xsr.Offsets.LimitTwo, xsr.Offsets.LimitThree,
							xsr.Measurements.CutoffThree, xsr.Measurements.CutoffOne, xsr.Measurements.CutoffTwo,
							NoValue, NoValue, NoValue,
							xsr.Geometry.ErrorThree, xsr.Geometry.ErrorThree, xsr.Geometry.ErrorOne, xsr.Geometry.ErrorTwo, 0, 0, 0, 0,
							0, 0, xsr.Geometry.ErrorFour, xsr.Geometry.ErrorFive, LinePointType.Normal );
					} else {
						// On a match, the profile point takes the line point's new time so both
						// records carry the same timestamp.
						xsr.Timestamp = time;
					}
					// The target comes from GetTargetOrDefault, so it depends on whether the last
					// Target element read had user data.
					pmp.Init( station, lmp, xsr.ProfilerUnit, GetTargetOrDefault( xsr.SightTarget, dataFactory ),
						xsr.Label, xsr.Note, xsr.Code, xsr.Timestamp, xsr.Reading.Polar.CutoffTwo,
						xsr.Reading.Polar.CutoffThree, xsr.Reading.Coordinates.LimitOne, xsr.Reading.Coordinates.LimitThree, xsr.Reading.NormRail, 
						xsr.IsMarked );
				}
			}
		}
		// A new list rather than Clear, so no references to the written points remain in the
		// buffer.
		this.measurePoints = new List<SurveyPoint2>( );
		return true;
	}

	/// <summary>
	/// Read and import Standpunkt information into the database
	/// </summary>
	/// <param name="gemd"></param>
	/// <param name="job"></param>
	/// <param name="weather"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private Station ReadStation( CylenixRecMeasureData gemd, Job job, Weather weather, XmlTextReader xtr ) {
		// Reads one ResectionParameters element and creates a station from it. The while statement
		// runs at most once because every path ends in break; when the reader is not on that
		// element, null is returned and nothing is read.
		Station st = null;
		while ( xmlReader.Name == "ResectionParameters" ) {
			string name = "";
			string maintainerId = "";
			double height = 0;
			double refractiveIndex = 0;
			double scaleFactor = 0;
			bool resetFixPointList = false;
			ScaleFactorType scaleFactortype = ScaleFactorType.FIXED;
			ResectionType resectionIndex = ResectionType.FROM_SC_FILE;
			ToleranceLimits stationdata = new ToleranceLimits( );
			// The station time is taken from the element's Timestamp attribute before the inner
			// loop moves the reader away from the start tag.
			string timestampStr = xmlReader.GetAttribute( "Timestamp" );
			DateTime timestamp = TimestampConverter.ConvertTimeStamp( timestampStr );

			// Reads until the matching end tag. A nested element with the same name would end the
			// loop early, because only the name and node type are checked.
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != "ResectionParameters" || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( this.xmlReader.NodeType ) ) {
					continue;
				}

				switch ( this.xmlReader.Name ) {
					case "Name":
						this.xmlReader.Read( ); // goto value
						name = this.Enum_ToDecimal( this.xmlReader.Value );
						break;
					case "Maintainer":
						this.xmlReader.Read( ); // goto value
						maintainerId = this.Enum_ToDecimal( this.xmlReader.Value );
						break;
					case "Height":
						this.xmlReader.Read( ); // goto value
						// Numeric fields that parse to NaN are stored as NoValue so that the
						// database holds the sentinel rather than NaN.
						height = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( height ) ) {
							height = NoValue;
						}
						break;
					case "RefIndex":
						this.xmlReader.Read( ); // goto value
						refractiveIndex = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( refractiveIndex ) ) {
							refractiveIndex = NoValue;
						}
						break;
					case "ScaleFactor":
						this.xmlReader.Read( ); // goto value
						scaleFactor = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( scaleFactor ) ) {
							scaleFactor = NoValue;
						}
						break;
					case "ScaleFactorType":
						this.xmlReader.Read( ); // goto value
						// Only the exact values Free and Fixed are recognised; anything else keeps
						// the FIXED default.
						if ( xmlReader.Value == "Free" ) {
							scaleFactortype = ScaleFactorType.FREE;
						} else if ( xmlReader.Value == "Fixed" ) {
							scaleFactortype = ScaleFactorType.FIXED;
						}
						break;
					case "ModelTypeForReSection":
						this.xmlReader.Read( ); // goto value
						// Trimmed and lowercased before matching, so case and surrounding spaces
						// in the file do not matter; unknown names keep FROM_SC_FILE.
						string resection = xmlReader.Value.Trim( ).ToLowerInvariant( );
						switch ( resection ) {
							case "sc-file":
								resectionIndex = ResectionType.FROM_SC_FILE;
								break;
							case "helmert":
								resectionIndex = ResectionType.HELMERT;
								break;
							case "standard":
								resectionIndex = ResectionType.STANDARD;
								break;
							case "station setup plus":
								resectionIndex = ResectionType.STATION_SETUP_PLUS;
								break;
							case "local":
								resectionIndex = ResectionType.LOCAL;
								break;
						}
						break;
					case "FixedPointsResectionResult":
						// ReadResectionResult consumes the whole nested element; if it is absent,
						// the station is built from zeroed limits.
						stationdata = this.ReadResectionResult( xmlReader );
						break;
					case "DifferentResetFixpoints":
						this.xmlReader.Read( ); // goto value
						resetFixPointList = Format.ToBoolean( this.xmlReader.Value );
						break;
				}
			}

			// A station without a name is not created, and null is returned even though the
			// element was fully consumed.
			if ( name.Length <= 0 ) {
				break;
			}

			st = gemd.CreateStation( );
			// LimitThree of the resection result is passed twice, so two station fields get the
			// same value.
			st.Init( job, name, maintainerId, timestamp, height, resectionIndex, resetFixPointList, scaleFactortype,
				refractiveIndex, 1.0, scaleFactor, stationdata.LimitOne, stationdata.LimitTwo, stationdata.LimitThree,
				stationdata.LimitThree, weather, false );
			break;
		}

		return st;
	}

	/// <summary>
	/// Read and import Wetter information into the database
	/// </summary>
	/// <param name="gemd">Access on measure tables</param>
	/// <param name="gd">Access on lot of data and tables</param>
	/// <param name="xtr">XML file access</param>
	/// <returns></returns>
	private Weather ReadWeather( CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// Reads one WeatherProperties element and always creates a weather record from it, with 0
		// temperature and pressure, refraction NONE and weatherIsSet false for any field that is
		// absent.
		Weather weather = null;
		while ( xmlReader.Name == "WeatherProperties" ) {
			double temperature = 0;
			double pressure = 0;
			RefractionType refractionIndex = RefractionType.NONE;
			bool weatherIsSet = false;

			// The timestamp is converted, but the result is not kept.
			TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );

			while ( xmlReader.Read( ) && ( xmlReader.Name != "WeatherProperties" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "Temperature":
						this.xmlReader.Read( ); // goto value
						temperature = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( temperature ) ) {
							temperature = NoValue;
						}
						break;
					case "Pressure":
						this.xmlReader.Read( ); // goto value
						pressure = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( pressure ) ) {
							pressure = NoValue;
						}
						break;
					case "AutomaticRefraction":
						this.xmlReader.Read( ); // goto value
						// Refraction values must match exactly, including case and the comma or
						// point in the factor text; anything else keeps NONE.
						if ( this.xmlReader.Value == "Inactive" ) {
							refractionIndex = RefractionType.NONE;
							break;
						}
						if ( this.xmlReader.Value == "Curv Only" ) {
							refractionIndex = RefractionType.CURV_ONLY;
							break;
						}
						if ( this.xmlReader.Value == "Factor 0,13" ) {
							refractionIndex = RefractionType.FACTOR_0_13;
							break;
						}
						if ( this.xmlReader.Value == "Factor 0.142" ) {
							refractionIndex = RefractionType.FACTOR_0_142;
						}
						break;
					case "WeatherIsChanged":
						this.xmlReader.Read( ); // goto value
						// Only inactive, in any case, clears the flag; every other value,
						// including empty text, sets it.
						if ( xmlReader.Value.ToLowerInvariant( ) == "inactive" ) {
							weatherIsSet = false;
						} else {
							weatherIsSet = true;
						}
						break;
				}
			}
			weather = gd.CreateWeather( );
			weather.Init( temperature, pressure, refractionIndex, weatherIsSet );
			break;
		}
		return weather;
	}

	/// <summary>
	/// read TrolleyOrientation
	/// </summary>
	/// <param name="gemd">Access on measure tables</param>
	/// <param name="gd">Access on lot of data and tables</param>
	/// <param name="xtr">XML file access</param>
	/// <returns></returns>
	private TrolleyOrientation ReadTrolleyOrientation( CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// Reads the Forward, Side and Reverse directions of one TrolleyOrientationPoints element
		// and always creates an orientation record.
		TrolleyOrientation trolleyOrientation = null;
		while ( xmlReader.Name == "TrolleyOrientationPoints" ) {
			Side forward = Side.NONE;
			Side aside = Side.NONE;
			Side reverse = Side.NONE;
			// The chainage order is never changed by the file; every orientation created here is
			// ascending.
			ChainageOrder chainageOrder = ChainageOrder.ASCENDING;

			TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );
			string chainageOrd = "";

			while ( xmlReader.Read( ) && ( xmlReader.Name != "TrolleyOrientationPoints" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "Forward":
						xmlReader.Read( ); // goto value
						chainageOrd = xmlReader.Value.ToLowerInvariant();
						// English, German and Italian words are accepted case-insensitively;
						// ascending maps to LEFT, descending maps to RIGHT, and any other value
						// leaves the side at NONE.
						if ( chainageOrd == "ascending" || chainageOrd == "aufsteigend" || chainageOrd == "aumento" ) {
							forward = Side.LEFT;
						} else if ( chainageOrd == "descending" || chainageOrd == "abfallend" || chainageOrd == "calo" ) {
							forward = Side.RIGHT;
						}
						break;
					case "Side":
						xmlReader.Read( ); // goto value
						chainageOrd = xmlReader.Value.ToLowerInvariant();
						if ( chainageOrd == "ascending" || chainageOrd == "aufsteigend" || chainageOrd == "aumento" ) {
							aside = Side.LEFT;
						} else if ( chainageOrd == "descending" || chainageOrd == "abfallend" || chainageOrd == "calo" ) {
							aside = Side.RIGHT;
						}
						break;
					case "Reverse":
						xmlReader.Read( ); // goto value
						chainageOrd = xmlReader.Value.ToLowerInvariant();
						if ( chainageOrd == "ascending" || chainageOrd == "aufsteigend" || chainageOrd == "aumento" ) {
							reverse = Side.LEFT;
						} else if ( chainageOrd == "descending" || chainageOrd == "abfallend" || chainageOrd == "calo" ) {
							reverse = Side.RIGHT;
						}
						break;
				}
			}
			trolleyOrientation = gd.CreateTrolleyOrientation( );
			trolleyOrientation.Init( forward, aside, reverse, chainageOrder );
			break;
		}
		return trolleyOrientation;
	}

	/// <summary>
	/// Read and import data of Trolley into the database
	/// </summary>
	/// <param name="gemd"></param>
	/// <param name="gd"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private Trolley ReadTrolley( CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// Reads a TrolleyDataState element and returns null when the reader is not on one or when
		// IsNotNullData rejects the data. As a side effect it may replace currentProfiler, which
		// ReadMeasurePoint and ReadProfileCommand use from then on.
		Trolley trolley = null;
		while ( xmlReader.Name == "TrolleyDataState" ) {
			string trolleyName = "";
			string diameter = "";
			ThresholdPair baseval = new ThresholdPair( );
			ThresholdPair backval = new ThresholdPair( );
			ThresholdPair refval = new ThresholdPair( );
			ProfileValues profilerData = null;

			DateTime timestamp = TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );

			// The end tag is tested before IsXmlComment, which treats end elements as skippable;
			// in the reverse order the loop would never see its own end tag.
			while ( xmlReader.Read( ) ) {
				if ( xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "TrolleyDataState" ) {
					break;
				}
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				string name = xmlReader.Name;
				switch ( name ) {
					case "TrolleyName":
						xmlReader.Read( ); // goto value
						trolleyName = this.Enum_ToDecimal( xmlReader.Value );
						break;
					case "TrolleyDiameter":
						xmlReader.Read( ); // goto value
						diameter = this.Enum_ToDecimal( xmlReader.Value );
						break;
					case "BaseValue":
						baseval = this.ReadOffsetValue( xmlReader );
						break;
					case "BackValue":
						backval = this.ReadOffsetValue( xmlReader );
						break;
					case "RefValue":
						refval = this.ReadOffsetValue( xmlReader );
						break;
					case "ProfileMeasThreeWheelsValuesWagnerModel":
						profilerData = this.ReadProfilerValues( xmlReader, gemd, gd );
						break;
				}
			}

			// The diameter is parsed only after the loop, from the cleaned text, and falls back to
			// 0 when the conversion throws.
			double trolleyDiameter = 0.0;
			try {
				trolleyDiameter = Format.ToDouble(diameter);
			} catch {
				trolleyDiameter = 0.0;
			}
			// Base height and lateral and ref height and lateral decide validity; the back values
			// are not checked but are still stored on the trolley.
			if ( IsNotNullData( trolleyName, baseval.ThresholdTwo, baseval.ThresholdOne, refval.ThresholdTwo, refval.ThresholdOne ) ) {
				double dmi = NoValue;
				trolley = gd.CreateTrolley( );
				trolley.Init( trolleyName, baseval.ThresholdTwo, baseval.ThresholdOne, refval.ThresholdTwo, refval.ThresholdOne, backval.ThresholdTwo, backval.ThresholdOne, dmi, trolleyDiameter );
				// A profiler is only built when the file carried profiler values with a usable
				// radius, and it is linked to the trolley just created.
				if ( profilerData != null && !AlneLor.TalvoDor.Constants.Values.IsNan(profilerData.Radius) ) {
					Profiler prof = gd.CreateProfiler( );
					prof = gd.CreateProfiler( );
					prof.Init( "", profilerData.BaseHeight, profilerData.BaseBodyHeight, profilerData.BaseLateral, profilerData.BaseBodyLateral, profilerData.Radius, profilerData.BaseHoffset, trolley );
					// The profiler is stored in the field rather than returned, so it applies to
					// every later profile point and scan until another trolley replaces it.
					currentProfiler = prof;
				}
			}
			break;
		}
		return trolley;
	}

	/// <summary>
	/// Read and import data of Target into the database
	/// </summary>
	/// <param name="gemd"></param>
	/// <param name="gd"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private Target ReadTarget( CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// Reads one Target element. Returns null without reading anything unless the reader is
		// positioned on an element named Target.
		Target target = null;
		while ( xmlReader.Name == "Target" ) {
			DateTime timestamp = TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );

			TargetTypeRw targetType = TargetTypeRw.Target_Default;
			bool usePrism = false;
			int userData = 0;
			// Reset for every Target element, so a target without TargetUserData makes later
			// profile points fall back to an unknown target.
			this.hasTargetUserData = false;
			double targetHeight = 0;
			double targetRadius = 0;
			while ( xmlReader.Read( ) ) {
				if ( xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Target" ) {
					break;
				}
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "TargetHeight":
						xmlReader.Read( ); // goto value
						targetHeight = Format.ToDouble( xmlReader.Value );
						if ( double.IsNaN( targetHeight ) ) {
							targetHeight = NoValue;
						}
						break;
					case "TargetRadius":
						xmlReader.Read( ); // goto value
						targetRadius = Format.ToDouble( xmlReader.Value );
						if ( double.IsNaN( targetRadius ) ) {
							targetRadius = NoValue;
						}
						break;
					case "TargetType":
						xmlReader.Read( ); // goto value
						try {
							// The numeric type is converted to the enum without range checking;
							// text that is not an integer falls back to Target_Unknown without
							// prism correction.
							targetType = (TargetTypeRw)Enum.ToObject(typeof(TargetTypeRw), Convert.ToInt32(xmlReader.Value));
							usePrism = Target.TargetUsesPrismCorrection(targetType);
						} catch {
							targetType=TargetTypeRw.Target_Unknown;
							usePrism = false;
						}
						break;
					case "TargetUserData":
						xmlReader.Read( ); // goto value
						 try {
							// The flag is set before parsing, so even an unparseable user data
							// value counts as present, with the stored value then being 0.
							hasTargetUserData = true;
							userData = Convert.ToInt32(xmlReader.Value);
						} catch {
							userData = 0;
						}
						break;
				}
			}
			target = gd.CreateTarget( );
			target.Init( targetType, targetHeight, targetRadius, userData, usePrism );
			break;
		}
		return target;
	}

	/// <summary>
	/// Read and import data of Alignment into the database
	/// </summary>
	/// <param name="gemd"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private Alignment ReadAlignment( CylenixRecMeasureData gemd, XmlTextReader xtr ) {
		// Reads one PointMeasureState element into an alignment record; missing up and right
		// values stay at 0, NaN values become NoValue.
		Alignment alignment = null;
		DateTime timestamp;
		double upX;
		double rightY;
		while ( xmlReader.Name == "PointMeasureState" ) {
			timestamp = TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );
			upX = 0.0;
			rightY = 0.0;
			while ( xmlReader.Read( ) ) {
				if ( xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "PointMeasureState" ) {
					break;
				}
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "AlignmentUpValue":
						xmlReader.Read( ); // goto value
						upX = Format.ToDouble( xmlReader.Value );
						if ( double.IsNaN( upX ) ) {
							upX = NoValue;
						}
						break;
					case "AlignmentRightValue":
						xmlReader.Read( ); // goto value
						rightY = Format.ToDouble( xmlReader.Value );
						if ( double.IsNaN( rightY ) ) {
							rightY = NoValue;
						}
						break;
				}
			}
			alignment = gemd.CreateAlignment( );
			alignment.Init( timestamp, upX, rightY );
			break;
		}
		return alignment;
	}

	/// <summary>
	/// Reads a backsight and stores it for the station
	/// </summary>
	/// <param name="station"></param>
	/// <param name="target"></param>
	/// <param name="weather"></param>
	/// <param name="gemd"></param>
	/// <param name="gd"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private BackSight ReadBackSight( Station station, Target target, Weather weather, CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// Creates a backsight for the given station from one Backsight element. The record is
		// linked through the station and stored by the data layer, which is why the caller can
		// ignore the return value. A null result is counted as unimported.
		BackSight backsight = null;
		while ( xmlReader.Name == "Backsight" ) {
			string resectionPointName = "";
			string timeStamp = xmlReader.GetAttribute( "Timestamp" );
			DateTime timestamp = TimestampConverter.ConvertTimeStamp( timeStamp );
			int mirrorHeight = 0;
			int number = 0;
			CutoffTriple bsmd = new CutoffTriple( );
			bool measSingleArc = true;
			ToleranceLimits sprmd = new ToleranceLimits( );

			while ( xmlReader.Read( ) && ( xmlReader.Name != "Backsight" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "ResectionPointName":
						xmlReader.Read( ); // goto value
						resectionPointName = xmlReader.Value;
						break;
					case "MirrorHeight":
						xmlReader.Read( ); // goto value
						// Mirror height and number use Convert.ToInt32 without a catch, so a
						// non-integer value throws out of the import.
						mirrorHeight = Convert.ToInt32( xmlReader.Value );
						break;
					case "Number":
						xmlReader.Read( ); // goto value
						number = Convert.ToInt32( xmlReader.Value );
						break;
					case "MeasureSingleArc":
						xmlReader.Read( ); // goto value
						measSingleArc = Format.ToBoolean( xmlReader.Value );
						break;
					case "MeasurementBacksightResult":
						sprmd = this.ReadResectionResult( xmlReader );
						break;
					case "MeasureValues":
						bsmd = this.ReadMeasureValuesResult( xmlReader );
						break;
				}
			}

			// The station may be null here when no named station came before the backsight.
			BasicStationSetup bst = station;
			backsight = gd.CreateBackSight( );
			backsight.Init( resectionPointName, timestamp, bst, target, weather,
				mirrorHeight, bsmd.CutoffOne, bsmd.CutoffTwo, bsmd.CutoffThree,
				number, measSingleArc, sprmd.LimitOne, sprmd.LimitTwo, sprmd.LimitThree );

			// The count is raised once per Backsight element, whatever its content.
			this.statistic.ImportedBacksights++;
			break;
		}
		if ( backsight == null ) {
			this.statistic.UnimportedBacksights++;
		}
		return backsight;
	}

	/// <summary>
	/// Read result of resection result values point
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private ToleranceLimits ReadResectionResult( XmlTextReader xtr ) {
		// Reads East, North and Up into the three limits. It only reads when the current element's
		// name contains ResectionResult, and it stops at any end tag whose name contains it;
		// otherwise it returns zeroed limits without moving the reader.
		ToleranceLimits result = new ToleranceLimits();
		if ( xmlReader.Name.Contains( "ResectionResult" ) ) {
			while ( xmlReader.Read( ) && ( xmlReader.NodeType != XmlNodeType.EndElement || !xmlReader.Name.Contains( "ResectionResult" ) ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				// read East/Lat
				switch ( xmlReader.Name ) {
					case "EastN":
						xmlReader.Read( ); // goto value
						result.LimitOne = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( result.LimitOne ) ) {
							result.LimitOne = NoValue;
						}
						break;
					case "NorthH":
						xmlReader.Read( ); // goto value
						result.LimitTwo = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( result.LimitTwo ) ) {
							result.LimitTwo = NoValue;
						}
						break;
					case "UpZ":
						xmlReader.Read( ); // goto value
						result.LimitThree = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( result.LimitThree ) ) {
							result.LimitThree = NoValue;
						}
						break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Read Measure Value from file
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private CutoffTriple ReadMeasureValuesResult( XmlTextReader xtr ) {
		// Reads bearing, inclination and slope distance into CutoffOne, CutoffTwo and CutoffThree.
		// It only reads when the reader is on an element named MeasureValues; otherwise it returns
		// zeroed values without moving.
		CutoffTriple values = new CutoffTriple( );
		if ( xmlReader.Name == "MeasureValues" ) {
			while ( xmlReader.Read( ) && ( xmlReader.Name != "MeasureValues" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				// read MeasureValuies
				switch ( xmlReader.Name ) {
					case "Bearing":
						xmlReader.Read( ); // goto value
						values.CutoffOne = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( values.CutoffOne ) ) {
							values.CutoffOne = NoValue;
						}
						break;
					case "Inclination":
						this.xmlReader.Read( ); // goto value
						values.CutoffTwo = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( values.CutoffTwo ) ) {
							values.CutoffTwo = NoValue;
						}
						break;
					case "SlopeD":
						this.xmlReader.Read( ); // goto value
						values.CutoffThree = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( values.CutoffThree ) ) {
							values.CutoffThree = NoValue;
						}
						break;
				}
			}
		}
		return values;
	}

	/// <summary>
	/// Read Measure Value from file
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private ThresholdPair ReadOffsetValue( XmlTextReader xtr ) {
		// Reads the lateral and height values of a trolley offset into ThresholdOne and
		// ThresholdTwo, and only when the reader is on one of the three accepted element names;
		// otherwise it returns zeros.
		ThresholdPair values = new ThresholdPair( );
		// The accepted element names come from the string table, so the element names accepted
		// here can only be changed there.
		if ( this.xmlReader.Name == "BaseValue" || this.xmlReader.Name == StringTable.ToApm( 148145 ) || this.xmlReader.Name == StringTable.ToApm( 148166 ) ) {
			while ( this.xmlReader.Read( ) && this.xmlReader.Name != "BaseValue" && this.xmlReader.Name != StringTable.ToApm( 148145 )
				&& ( this.xmlReader.Name != StringTable.ToApm( 148166 ) || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( this.xmlReader.Name ) {
					case "Lateral":
						this.xmlReader.Read( ); // goto value
						values.ThresholdOne = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.ThresholdOne ) ) {
							values.ThresholdOne = NoValue;
						}
						// The extra Read moves past the value text onto the child's end tag before
						// the loop's own Read continues.
						this.xmlReader.Read( );
						break;
					case "Height":
						this.xmlReader.Read( ); // goto value
						values.ThresholdTwo = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.ThresholdTwo ) ) {
							values.ThresholdTwo = NoValue;
						}
						this.xmlReader.Read( );
						break;
				}
			}
		}
		return values;
	}

	/// <summary>
	/// Reads the profiler geometry of a trolley. Values that are absent stay at the defaults of
	/// ProfileValues, and NaN values become NoValue, which ReadTrolley's radius check then sees.
	/// </summary>
	private ProfileValues ReadProfilerValues( XmlTextReader xtr, CylenixRecMeasureData gemd, CylenixData gd ) {
		ProfileValues values = new ProfileValues( );
		if ( this.xmlReader.Name == "ProfileMeasThreeWheelsValuesWagnerModel" ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != "ProfileMeasThreeWheelsValuesWagnerModel" || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( this.xmlReader.Name ) {
					case "BaseHeight":
						this.xmlReader.Read( ); // goto value
						values.BaseHeight = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.BaseHeight ) ) {
							values.BaseHeight = NoValue;
						}
						break;
					case "BaseLateral":
						this.xmlReader.Read( ); // goto value
						values.BaseLateral = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.BaseLateral ) ) {
							values.BaseLateral = NoValue;
						}
						break;
					case "BaseBodyHeight":
						this.xmlReader.Read( ); // goto value
						values.BaseBodyHeight = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.BaseBodyHeight ) ) {
							values.BaseBodyHeight = NoValue;
						}
						break;
					case "BaseBodyLateral":
						this.xmlReader.Read( ); // goto value
						values.BaseBodyLateral = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.BaseBodyLateral ) ) {
							values.BaseBodyLateral = NoValue;
						}
						break;
					case "Radius":
						this.xmlReader.Read( ); // goto value
						values.Radius = Format.ToDouble( this.xmlReader.Value );
						if ( Double.IsNaN( values.Radius ) ) {
							values.Radius = NoValue;
						}
						break;
					case "BaseHoffsetVector":
						// Only the shift of the nested vector is kept; its reader consumes the
						// BaseHoffsetVector element up to its end tag.
						values.BaseHoffset = this.ReadOffsetOrientValue( this.xmlReader ).Shift;
						break;
				}
			}
		}
		return values;
	}

	/// <summary>
	/// Reads the Hoffset value of a BaseHoffsetVector element; other element names give a default
	/// offset without moving the reader.
	/// </summary>
	private Offset ReadOffsetOrientValue( XmlTextReader xtr ) {
		Offset offset = new Offset( );
		if ( this.xmlReader.Name == "BaseHoffsetVector" ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != "BaseHoffsetVector" || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				// read BaseHoffsetVector
				switch ( xmlReader.Name ) {
					case "Hoffset":
						xmlReader.Read( ); // goto value
						offset.Shift = Format.ToDouble( xmlReader.Value );
						if ( Double.IsNaN( offset.Shift ) ) {
							// Unlike the other readers, NaN becomes 0 here rather than NoValue, so
							// a missing shift adds no offset.
							offset.Shift = 0.0;
						}
						xmlReader.Read( );
						break;
				}
			}
		}
		return offset;
	}

	/// <summary>
	/// Reads chainage, height, cant and radius values of a point
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private ErrorLimits ReadErrorLimits( XmlTextReader xtr ) {
		// Reads chainage and further per-point values into ErrorLimits; the element and child
		// names all come from the string table. ErrorThree is the chainage that Insert sorts on
		// and interpolates.
		ErrorLimits limits = new ErrorLimits( );
		string elementName = StringTable.ToApm( 148828 );
		if ( this.xmlReader.Name == elementName ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != elementName || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				string name = this.xmlReader.Name;
				// Two different child names both fill ErrorThree, so whichever appears later in
				// the element wins.
				if ( name == StringTable.ToApm( 148847 ) || name == StringTable.ToApm( 148834 ) ) {
					this.xmlReader.Read( ); // goto value
					limits.ErrorThree = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( limits.ErrorThree ) ) {
						limits.ErrorThree = NoValue;
					}
				} else if ( name == StringTable.ToApm( 148857 ) ) {
					this.xmlReader.Read( ); // goto value
					limits.ErrorOne = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( limits.ErrorOne ) ) {
						limits.ErrorOne = NoValue;
					}
				} else if ( name == StringTable.ToApm( 148877 ) ) {
					this.xmlReader.Read( ); // goto value
					limits.ErrorTwo = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( limits.ErrorTwo ) ) {
						limits.ErrorTwo = NoValue;
					}
				} else if ( name == StringTable.ToApm( 148871 ) ) {
					this.xmlReader.Read( ); // goto value
					limits.ErrorFour = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( limits.ErrorFour ) ) {
						limits.ErrorFour = NoValue;
					}
				} else if ( name == StringTable.ToApm( 148892 ) ) {
					this.xmlReader.Read( ); // goto value
					limits.ErrorFive = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( limits.ErrorFive ) ) {
						limits.ErrorFive = NoValue;
					}
				}
			}
		}
		return limits;
	}

	/// <summary>
	/// Reads the transversal differences of a point
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private SpreadLimits ReadTansDiff( XmlTextReader xtr ) {
		// Reads the three transversal difference values of an OriginZ element into SpreadOne to
		// SpreadThree; other positions return zeroed limits.
		SpreadLimits transDiffMeasureData = new SpreadLimits( );
		if ( this.xmlReader.Name == "OriginZ" ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != "OriginZ" || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( this.xmlReader.Name ) {
					case "OriginZValue":
						this.xmlReader.Read( ); // goto value
						transDiffMeasureData.SpreadOne = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( transDiffMeasureData.SpreadOne ) ) {
							transDiffMeasureData.SpreadOne = NoValue;
						}
						// Steps over the value onto the child's end tag, matching the pattern in
						// ReadOffsetValue.
						this.xmlReader.Read( );
						break;
					case "OriginZValue1":
						this.xmlReader.Read( ); // goto value
						transDiffMeasureData.SpreadTwo = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( transDiffMeasureData.SpreadTwo ) ) {
							transDiffMeasureData.SpreadTwo = NoValue;
						}
						this.xmlReader.Read( );
						break;
					case "OriginZValue2":
						this.xmlReader.Read( ); // goto value
						transDiffMeasureData.SpreadThree = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( transDiffMeasureData.SpreadThree ) ) {
							transDiffMeasureData.SpreadThree = NoValue;
						}
						this.xmlReader.Read( );
						break;
				}
			}
		}
		return transDiffMeasureData;
	}

	/// <summary>
	/// Reads the control differences of a point
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private SearchLimits ReadControlDiff( XmlTextReader xtr ) {
		// Reads three control distance values of a ControlDiffValues element; Insert passes them
		// to control points as search limits.
		SearchLimits controlDiff = new SearchLimits( );
		if ( this.xmlReader.Name == "ControlDiffValues" ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != "ControlDiffValues" || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( this.xmlReader.Name ) {
					case "ControlDistValue1":
						this.xmlReader.Read( ); // goto value
						controlDiff.SearchLimitOne = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( controlDiff.SearchLimitOne ) ) {
							controlDiff.SearchLimitOne = NoValue;
						}
						break;
					case "ControlDistValue2":
						this.xmlReader.Read( ); // goto value
						controlDiff.SearchLimitTwo = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( controlDiff.SearchLimitTwo ) ) {
							controlDiff.SearchLimitTwo = NoValue;
						}
						break;
					case "ControlDistValue3":
						this.xmlReader.Read( ); // goto value
						controlDiff.SearchLimitThree = Format.ToDouble( this.xmlReader.Value );
						if ( double.IsNaN( controlDiff.SearchLimitThree ) ) {
							controlDiff.SearchLimitThree = NoValue;
						}
						break;
				}
			}
		}
		return controlDiff;
	}

	/// <summary>
	/// Reads the rail values of a profile point
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private RailInfo ReadRailInfo( XmlTextReader xtr ) {
		// Collects the rail data of a profile point: polar values, coordinates, a single value and
		// the norm rail enum, each selected by a name from the string table.
		RailInfo rail = new RailInfo( );
		string elementName = StringTable.ToApm( 148980 );
		if ( this.xmlReader.Name == elementName ) {
			while ( this.xmlReader.Read( ) && ( this.xmlReader.Name != elementName || this.xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				string name = this.xmlReader.Name;
				if ( name == StringTable.ToApm( 148492 ) ) {
					rail.Polar = this.ReadMeasureValuesResult( xmlReader );
				} else if ( name == StringTable.ToApm( 148485 ) ) {
					rail.Coordinates = this.ReadResectionResult( xmlReader );
				} else if ( name == StringTable.ToApm( 148507 ) ) {
					this.xmlReader.Read( ); // goto value
					rail.Value = Format.ToDouble( this.xmlReader.Value );
					if ( double.IsNaN( rail.Value ) ) {
						rail.Value = NoValue;
					}
				} else if ( name == StringTable.ToApm( 148498 ) ) {
					this.xmlReader.Read( ); // goto value
					// Converted without range checking or a catch, so non-integer text throws out
					// of the import.
					rail.NormRail = (DBNormRail)Enum.ToObject( typeof( DBNormRail ), Convert.ToInt32( this.xmlReader.Value ) );
				}
			}
		}
		return rail;
	}

	/// <summary>
	/// Read Measure Point informations and collect them for the import
	/// </summary>
	/// <param name="station"></param>
	/// <param name="weather"></param>
	/// <param name="trolley"></param>
	/// <param name="trolleyOrientation"></param>
	/// <param name="profiler"></param>
	/// <param name="target"></param>
	/// <param name="alignment"></param>
	/// <param name="gemd"></param>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private XmlImportErrorCode ReadMeasurePoint( Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOrientation, Profiler profiler, Target target, Alignment alignment, CylenixRecMeasureData gemd, XmlTextReader xtr ) {
		// Reads one MeasurePointData element and appends at most one SurveyPoint2 to the buffer.
		// Returns BADFORMAT for an unknown classification and NOTROLLEY when a line or profile
		// point arrives without a trolley, unless the settings allow that; with no trolley and
		// that setting, such points are dropped while NOERROR is returned.
		XmlImportErrorCode errorCode = XmlImportErrorCode.NOERROR;
		while ( xmlReader.Name == "MeasurePointData" ) {
			CutoffTriple bearingCoords = new CutoffTriple( );
			ToleranceLimits worldCoords = new ToleranceLimits( );
			CombinedLimits combinedLimits = new CombinedLimits( );
			SpreadLimits transversalDiff = new SpreadLimits( );
			SearchLimits controlDiff = new SearchLimits( );
			RailInfo railInfo = new RailInfo( );
			ErrorLimits utmCoords = new ErrorLimits( );
			string name = "";
			string pointCode = "";
			string name1 = "";
			// A point without a PointClassification element is treated as a profile point.
			PointClassification pointClassificationTemp = PointClassification.PROFILE;
			LinePointType pointTypeTemp = LinePointType.Normal;
			bool doReset = false;
			string timeStamp = xmlReader.GetAttribute( "Timestamp" );
			// The id is parsed as hex from the Timestamp attribute, while the date below comes
			// from the attribute spelled TimeStamp; attribute names are case-sensitive, so these
			// are two different attributes.
			int id = GetId( timeStamp );
			DateTime timestamp = TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "TimeStamp" ) );

			while ( xmlReader.Read( ) && ( xmlReader.Name != "MeasurePointData" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				string name2 = xmlReader.Name;
				switch ( name2 ) {
					case "PointName":
						xmlReader.Read( ); // goto value
						name = Enum_ToDecimal( xmlReader.Value );
						break;
					case "SecondPointIdent":
						xmlReader.Read( ); // goto value
						name1 = Enum_ToDecimal( xmlReader.Value );
						break;
					case "PointClassification":
						xmlReader.Read( ); // goto value
						pointClassificationTemp = Enum_ToPointClassification( xmlReader.Value);
						// Constraint and pole points become line points of a special type, so
						// later code only sees LINE or PROFILE for them.
						switch ( pointClassificationTemp ) {
							case PointClassification.CONSTRAINT:
								pointTypeTemp = LinePointType.Constraint;
								pointClassificationTemp = PointClassification.LINE;
								break;
							case PointClassification.POLE:
								pointTypeTemp = LinePointType.Pole;
								pointClassificationTemp = PointClassification.LINE;
								break;
							default:
								pointTypeTemp = LinePointType.Normal;
								break;
						}
						break;
					case "PolarCoordinatValues":
						bearingCoords = this.ReadMeasureValuesResult( xmlReader );
						break;
					case "WorldCoords":
						worldCoords = this.ReadResectionResult( xmlReader );
						break;
					case "DoOpenPkt":
						xmlReader.Read( ); // goto value
						doReset = Format.ToBoolean( xmlReader.Value );
						break;
					case "OriginZ":
						transversalDiff = this.ReadTansDiff( xmlReader );
						break;
					case "ControlDiffValues":
						controlDiff = this.ReadControlDiff( xmlReader );
						break;
					default:
						if ( name2 == StringTable.ToApm( 148599 ) ) {
							xmlReader.Read( ); // goto value
							pointCode = Enum_ToDecimal( xmlReader.Value );
						} else if ( name2 == StringTable.ToApm( 148549 ) ) {
							utmCoords = this.ReadErrorLimits( xmlReader );
						} else if ( name2 == StringTable.ToApm( 148585 ) ) {
							railInfo = this.ReadRailInfo( xmlReader );
						}
						break;
				}
			}
			if ( pointClassificationTemp == PointClassification.NO_INIT ) {
				errorCode = XmlImportErrorCode.BADFORMAT;
				break;
			}

			if ( pointClassificationTemp == PointClassification.LINE || pointClassificationTemp == PointClassification.CONSTRAINT
				|| pointClassificationTemp == PointClassification.POLE || pointClassificationTemp == PointClassification.PROFILE ) {
				// This check uses the current trolley field rather than the trolley parameter,
				// though Import passes the same value.
				if ( this.currentTrolley == null && !importSettings.ImportNoTrolleyDataOnly ) {
					errorCode = XmlImportErrorCode.NOTROLLEY;
					break;
				}
			}
			// Only profile points keep the profiler; every other point is stored with null.
			if ( pointClassificationTemp != PointClassification.PROFILE ) {
				profiler = null;
			}
			if ( trolley == null ) {
				switch ( pointClassificationTemp ) {
					case PointClassification.PROFILE:
					case PointClassification.LINE:
					case PointClassification.CONSTRAINT:
					case PointClassification.POLE:
						return errorCode;
				}
			}
			// The final line point type can be adjusted from the second point ident.
			LinePointType pointTypeFinal = MeasurePointFactory.ResolveLinePointType( pointTypeTemp, name1 );
			SurveyPoint2 xsr = new SurveyPoint2( trolleyOrientation, target, profiler, bearingCoords, worldCoords,
				   combinedLimits, transversalDiff, controlDiff, railInfo, utmCoords,
				   name, pointCode, name1, pointClassificationTemp, pointTypeFinal, doReset, id, timestamp );
			this.measurePoints.Add( xsr );
			break;
		}
		return errorCode;
	}

	/// <summary>
	/// Builds a scan from a ProfileCommand element. The scan is initialised by Type once both
	/// orientation and trolley are known, by TrolleyOrientation once Type has supplied measured
	/// polar values, or by ID from a line point; a second initialisation, or Data before any,
	/// throws scanErrorMessage.
	/// </summary>
	private Scan ReadProfileCommand( Job job, CylenixRecMeasureData gemd, CylenixData gd, XmlTextReader xtr ) {
		// The scan object is created even if the reader is not on a ProfileCommand element; in
		// that case it is returned without being initialised.
		Scan scan = gemd.CreateScan( );
		if( xmlReader.Name == "ProfileCommand") {
			ErrorLimits polarValues = new ErrorLimits( );
			DateTime timeStamp = TimestampConverter.ConvertTimeStamp( xmlReader.GetAttribute( "Timestamp" ) );
			bool hasBeenInitialized = false;
			// Starts from the current trolley and profiler, but a nested TrolleyData element can
			// replace the trolley for this scan only.
			Trolley ated = this.currentTrolley;
			Profiler profiler = this.currentProfiler;
			TrolleyOrientation trolleyOrientation = null;
			while ( xmlReader.Read( ) && ( xmlReader.Name != "ProfileCommand" || xmlReader.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xmlReader.NodeType ) ) {
					continue;
				}
				switch ( xmlReader.Name ) {
					case "Type":
						if ( hasBeenInitialized ) {
							throw new Exception( this.scanErrorMessage );
						}
						polarValues = this.ReadErrorLimits( xmlReader );
						if ( trolleyOrientation != null && null != ated ) {
							// Type only initialises the scan when orientation and trolley are
							// already known; otherwise TrolleyOrientation does it later from the
							// stored polar values.
							scan.Init( job, timeStamp, ated, trolleyOrientation, profiler, polarValues.ErrorOne, polarValues.ErrorTwo, polarValues.ErrorThree );
							hasBeenInitialized = true;
						}
						break;
					case "ID":
						if ( hasBeenInitialized ) {
							throw new Exception( this.scanErrorMessage );
						}
						xmlReader.Read( ); // goto value
						// The ID is hex like a measure point's Timestamp attribute; an id with no
						// flushed line point initialises the scan with a null line point.
						int id = GetId( xmlReader.Value );
						LineMeasurePoint lmp = null;
						if ( lineMeasurePoints.ContainsKey( id ) ) {
							lmp = this.lineMeasurePoints[id];
						}
						scan.Init( job, timeStamp, lmp, ated, trolleyOrientation, profiler );
						hasBeenInitialized = true;
						break;
					case "Data":
						if ( !hasBeenInitialized ) {
							throw new Exception( this.scanErrorMessage );
						}
						this.ReadDataForScan( scan, gemd, xmlReader );
						break;
					case "TrolleyData":
						Trolley alt = this.ReadTrolley(gemd, gd, xmlReader);
						if ( alt != null ) {
							ated = alt;
						}
						break;
					case "TrolleyOrientation":
						trolleyOrientation = this.ReadTrolleyOrientation( gemd, gd, xmlReader );
						// Initialises the scan once Type has been read with a measurement, which
						// covers files that list TrolleyOrientation after Type.
						if ( polarValues != null && polarValues.HasMeasurement && ated != null ) {
							scan.Init( job, timeStamp, ated, trolleyOrientation, profiler, polarValues.ErrorOne, polarValues.ErrorTwo, polarValues.ErrorThree );
							hasBeenInitialized = true;
						}
						break;
				}
			}
		}
		return scan;
	}

	/// <summary>
	/// Reads one ScanData element and creates exactly one scan point for it from the work point,
	/// the world values and the point name; the point is tied to the given scan.
	/// </summary>
	private void ReadDataForScan( Scan scan, CylenixRecMeasureData gemd, XmlTextReader xtr ) {
		if( xmlReader.Name=="ScanData") {
			CutoffTriple polarMeasureDataPunkt = new CutoffTriple( );
			ToleranceLimits coordXYZMeasureData = new ToleranceLimits( );
			string pointID = "";
			// xtr is the same reader instance as the xmlReader field here, because every caller
			// passes the field, so both names advance the same position.
			while ( xtr.Read( ) && ( xtr.Name != "ScanData" || xtr.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xtr.NodeType ) ) {
					continue;
				}
				switch ( xtr.Name ) {
					case "WorkPoint":
						polarMeasureDataPunkt = this.ReadMeasureValuesResult( xmlReader );
						break;
					case "WorldValues":
						coordXYZMeasureData = this.ReadResectionResult( xmlReader );
						break;
					case "PointName":
						xmlReader.Read( ); // goto value
						pointID = Enum_ToDecimal( xmlReader.Value );
						break;
				}
			}
			gemd.CreateScanPoint( ).Init( scan, pointID, coordXYZMeasureData.LimitOne, coordXYZMeasureData.LimitTwo,
				coordXYZMeasureData.LimitThree, polarMeasureDataPunkt.CutoffThree, polarMeasureDataPunkt.CutoffOne,
				polarMeasureDataPunkt.CutoffTwo );
		}
	}

	/// <summary>
	/// Reads the project settings of the file and compares them with the settings of the database
	/// </summary>
	/// <param name="xtr"></param>
	/// <returns></returns>
	private bool GovernProjectSettings( XmlTextReader xtr ) {
		// Reads one ProjectParameters element into fileProjectSettings and returns whether it
		// matches the database settings; true is returned unchanged when the reader is not on that
		// element.
		bool flag = true;
		while ( xtr.Name == "ProjectParameters" ) {
			int projectionCylinder = 0;
			int gisMeridian = 0;
			double gisHeight = 0;
			double originOfHeightInGis = 0;
			while ( xtr.Read( ) && ( xtr.Name != "ProjectParameters" || xtr.NodeType != XmlNodeType.EndElement ) ) {
				if ( this.IsXmlComment( xtr.NodeType ) ) {
					continue;
				}
				// Parse errors are swallowed per field, so a bad value stays 0 and the comparison
				// below decides whether that mismatch fails the import.
				try {
					switch ( xtr.Name ) {
						case "GisMeridian":
							xtr.Read( ); // goto value
							gisMeridian = Convert.ToInt32( xtr.Value );
							break;
						case "ProjectionCylinder":
							xtr.Read( ); // goto value
							projectionCylinder = Convert.ToInt32( xtr.Value );
							break;
						case "OriginOfHeightInGis":
							xtr.Read( ); // goto value
							originOfHeightInGis = Format.ToDouble( xtr.Value );
							break;
						case "GisHeight":
							xtr.Read( ); // goto value
							gisHeight = Format.ToDouble( xtr.Value );
							break;
					}
				} catch ( Exception ) {
				}
			}
			this.fileProjectSettings = new MemBasicProjectSettings( gisMeridian, gisHeight, originOfHeightInGis, projectionCylinder );
			// A false result makes Import mark the statistic with WRONGPROJECTSETTINGS and stop.
			flag = this.fileProjectSettings.EqualsWithManuellIntoDBStandard( this.dbProjectSettings );
			break;
		}
		return flag;
	}

	/// <summary>
	/// Parses a hexadecimal id
	/// </summary>
	/// <param name="hexStr"></param>
	/// <returns></returns>
	private int GetId( string hexStr ) {
		// Example: 1A gives 26 and FFFFFFFF gives -1; a 0x prefix, empty text or null throws, and
		// the exception is not caught.
		return Int32.Parse( hexStr, NumberStyles.AllowHexSpecifier );
	}

	/// <summary>
	/// Checks if the trolley has a name and at least one value that is not zero
	/// </summary>
	/// <param name="messageId"></param>
	/// <param name="baseHeight"></param>
	/// <param name="baseLateral"></param>
	/// <param name="backHeight"></param>
	/// <param name="backLateral"></param>
	/// <returns></returns>
	private bool IsNotNullData( string messageId, double baseHeight, double baseLateral, double backHeight, double backLateral ) {
		// Example: name T1 with all four values equal to zero gives false; the same name with a
		// base height of 0.5 gives true; a blank name always gives false. Zero is tested with the
		// shared IsEqual helper rather than ==.
		bool IsNotNullData = false;
		if ( messageId.Trim( ).Length >= 1 ) {
			if ( AlneLor.TalvoDor.Constants.Values.IsEqual( baseHeight, 0.0 ) ) {
				if ( AlneLor.TalvoDor.Constants.Values.IsEqual( baseLateral, 0.0 ) ) {
					if ( AlneLor.TalvoDor.Constants.Values.IsEqual( backHeight, 0.0 ) ) {
						IsNotNullData = AlneLor.TalvoDor.Constants.Values.IsEqual( backLateral, 0.0 ) ? false : true;
					} else {
						IsNotNullData = true;
					}
				} else {
					IsNotNullData = true;
				}
			} else {
				IsNotNullData = true;
			}
		}
		return IsNotNullData;
	}

	/// <summary>
	/// Returns the target if target user data was read, otherwise a new unknown target
	/// </summary>
	/// <returns></returns>
	private Target GetTargetOrDefault( Target target, DataFactory df ) {
		// Without user data on the last target read, each call creates a new unknown target with
		// zero height and radius instead of reusing the given one.
		if ( !this.hasTargetUserData ) {
			Target t = df.Cylenix.CreateTarget( );
			t.Init( TargetTypeRw.Target_Unknown, 0, 0, 0, false );
			return t;
		}
		return target;
	}
	/// <summary>
	/// Can be overriden to release ressources.
	/// </summary>
	public void Dispose( ) {
		// Closes the reader but leaves the field set; since Import stores the caller's reader
		// here, disposing also closes that reader.
		if ( this.xmlReader != null ) {
			this.xmlReader.Close( );
		}
	}

	/// <summary>
	/// Null until a ProjectParameters element has been read; afterwards it holds the settings
	/// parsed from the file, even when they did not match the database.
	/// </summary>
	public BasicProjectSettings LoadedProjectSettings {
		get {
			return this.fileProjectSettings;
		}
	}

	/// <summary>
	/// Check if the node is skipped while reading (whitespace, declaration, comment or end element)
	/// </summary>
	/// <param name="doc"></param>
	/// <returns></returns>
	private bool IsXmlComment( XmlNodeType doc ) {
		// Because end elements count as skippable, every loop that must stop at its own end tag
		// tests for it in its while condition or before calling this.
		switch (doc) {
			case XmlNodeType.Whitespace:
			case XmlNodeType.XmlDeclaration:
			case XmlNodeType.Comment:
			case XmlNodeType.EndElement:
				return true;
			default:
				return false;
		}
	}

}
