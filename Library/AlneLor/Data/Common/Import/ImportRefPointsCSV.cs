using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using AlneLor.Data.Common.Import.Csv;
using AlneLor.Data.Common.GVP;
using AlneLor.Data.Common.Mem;
using AlneLor.Data.Helper;
using Veldemex.Units;

namespace AlneLor.Data.Common.Import
{
	/// <summary>
	/// Konvertiert die als CSV in einem Logfile (CYLENIX Verlegevorschrift, Anzeige des Istzustandes) gespeicherten RefPunkte und übergibt 
	/// sie im Memory- Format. Die konvertierten Punkte befinden sich in einer 
	/// neuen RefPointList. Der Aufrufer muss die Properties des ImportRefPointsCSV benutzen 
	/// um die Daten zu übernehmen.
	/// </summary>
	public class ImportRefPointsCSV: IDisposable
	{
		RefPointList refPointList;
		GeoData gdata;
		DataFactory df;
		Veldemex.Units.UnitManager um;
		Csv.RefpointOrder csvRPO;
		bool hide							= false;
		bool isUsed							= false;
		int errorCode						= 0;
		int numbPointsInvalidCoords			= 0;

		/// <summary>
		/// RefPointList wird in der Datenbank angelegt
		/// </summary>
		/// <param name="dataFactory"></param>
		/// <param name="unitManager"></param>
		// refpointOrder nach GVP-R
		public ImportRefPointsCSV( DataFactory dataFactory, UnitManager unitManager)
			: this( null, null, dataFactory, unitManager, new DefaultRefpointOrder(), false)
		{}


		/// <summary>
		/// RefPointList wird in der Datenbank angelegt
		/// </summary>
		/// <param name="geoData"></param>
		/// <param name="dataFactory"></param>
		/// <param name="unitManager"></param>
		// refpointOrder nach GVP-R
		public ImportRefPointsCSV( GeoData geoData, DataFactory dataFactory, UnitManager unitManager)
			: this( null, geoData, dataFactory, unitManager, new DefaultRefpointOrder(), false)
		{}


		/// <summary>
		/// RefPointList wird in der Datenbank angelegt
		/// </summary>
		/// <param name="refPointList"></param>
		/// <param name="geoData"></param>
		/// <param name="dataFactory"></param>
		/// <param name="unitManager"></param>
		// refpointOrder nach GVP-R
		public ImportRefPointsCSV( RefPointList refPointList, GeoData geoData, DataFactory dataFactory, UnitManager unitManager)
			: this( refPointList, geoData, dataFactory, unitManager, new DefaultRefpointOrder(), false)
		{}


		/// <summary>
		/// RefPointList wird in der Datenbank angelegt
		/// </summary>
		/// <param name="geoData"></param>
		/// <param name="dataFactory"></param>
		/// <param name="unitManager"></param>
		/// <param name="refPointOrder"></param>
		/// <param name="hide"></param>
		public ImportRefPointsCSV( GeoData geoData, DataFactory dataFactory, UnitManager unitManager, RefpointOrder refPointOrder, bool hide) 
			: this( null, geoData, dataFactory, unitManager, refPointOrder, hide)
		{}


		/// <summary>
		/// Wird RefPointList übergeben, wird sie benutzt, so dass sie bereits vor dem Import initialisiert
		/// sein muss, andernfalls wird eine RefPointList angelegt.
		/// </summary>
		/// <param name="refPointList"></param>
		/// <param name="geoData"></param>
		/// <param name="dataFactory"></param>
		/// <param name="unitManager"></param>
		/// <param name="refPointOrder"></param>
		/// <param name="hide"></param>
		public ImportRefPointsCSV( RefPointList refPointList, GeoData geoData, DataFactory dataFactory, UnitManager unitManager, RefpointOrder refPointOrder, bool hide)
		{
			// When no GeoData is given, the factory's GeoData is used, so points land in the same
			// store as the one IdenticalExpRefPointLayout searches.
			if ( geoData != null)
			{
				this.gdata									= geoData;
			}
			else
			{
				this.gdata									= dataFactory.GeoData;
			}
			this.df											= dataFactory;
			this.um											= unitManager;
			this.refPointList								= refPointList;
			this.hide										= hide;
			this.csvRPO										= refPointOrder;

			isUsed											= false;
			// A missing unit manager is replaced by a default one, so the conversion factor read
			// in both readers is always available.
			if ( um == null)
				um											= new UnitManager();
		}


		/// <summary>
		/// Öffne die angegbene Datei und interpretiere den Inhalt als CYLENIX Verlegevorschrift mit 
		/// Anzeige des Ist- Zustandes (=Firstlayout). Das Feld ErrorCode ist bei Fehlern beim Einlesen &lt;0.
		/// </summary>
		/// <param name="pathName"></param>
		/// <returns>Erfolg = true</returns>
		public bool ReadFile( string pathName)
		{
			return ReadFile( pathName, false);
		}


		// von Utils.ReadFileWithRefPointList aufgerufen
		public bool ReadFile( string pathName, bool onlyNewData)
		{
			// ReadFileToList maps columns through csvRPO; the fixed-order reader below ignores
			// csvRPO.
			List<RefPoint> refPoints							= ReadFileToList( pathName);

			return ReadToListOfRefPoints( refPoints, pathName, onlyNewData);
		}


		/// <summary>
		/// Lesen aus einer simplen CSV- Datei in einem ganz bestimmter (vorgegebener) Reihenfolge
		/// </summary>
		/// <param name="pathName"></param>
		/// <returns></returns>
		public bool ReadFileFixOrder( string pathName)
		{
			return ReadFileFixOrder( pathName,false);
		}


		// nur von Utils.ReadFileWithRefPointList aufgerufen, daher wird refPointList != null
		public bool ReadFileFixOrder( string pathName, bool onlyNewData)
		{
			List <RefPoint> refPoints					= ReadTextFileToListOfPoints( pathName);

			return ReadToListOfRefPoints(refPoints, pathName, onlyNewData);
		}


		/// <summary>
		/// konvertiert refPoint reinen sringslist in die kompletten RefpOINT -format
		/// </summary>
		private bool ReadToListOfRefPoints(List<RefPoint> refPoints, string pathName, bool onlyNewData)
		{
			if ( refPoints != null)
			{ 
				if ( refPoints.Count > 0)
				{
					// check if existing refPointList has same content, if so, don't create new
					if ( onlyNewData && this.refPointList == null)
					{ 
						RefPointList sameRpl				= IdenticalExpRefPointLayout( refPoints);
						if ( sameRpl != null)
						{
							this.refPointList				= sameRpl;
							// The existing list is shared, so Dispose must not delete it.
							isUsed							= true;
							// An identical list is returned instead of a new one, so no RefPoint
							// is written and errorCode keeps the value the reader set, for example
							// -8.
							return true;
						}
					}

					if ( this.refPointList == null)
					{
						try
						{
							refPointList					= gdata.CreateRefPointList();
							string rplName					= Path.GetFileNameWithoutExtension( pathName);								
							// The list is named after the file name without extension, with
							// whitespace handled by ValidateStringNoWhiteSpace.
							refPointList.Init(DataChecker.ValidateStringNoWhiteSpace(rplName));
						}
						catch
						{
							// -3 means the list could not be created or initialised; no points
							// have been written at this point.
							errorCode						= -3; 
							return false;
						}
					}

					// All points are written in one GroupUpdate; a failure on any point sets -6,
					// but points written before it are not removed here.
					using( GroupUpdate tg					= new GroupUpdate(df))
					{					
						try
						{

							foreach(RefPoint rp in refPoints)
							{
								gdata.CreateRefPoint().Init( refPointList, rp);
							}
						}
						catch
						{
							errorCode						= -6; 
						}
					} // end of  using( GroupUpdate tg= new GroupUpdate(df))
					
					// A negative code from the reader also ends here as false, but only after the
					// points have already been written to the list.
					if (errorCode < 0)
					{	
						return false;						
					}

					return (refPoints.Count > 0);
				}
			}

			return false;
		}


		/// <summary>
		/// verwendet für GVP- Format(original Cylenix, mit Winkeln)
		/// </summary>
		/// <param name="pathName"></param>
		/// <returns></returns>
		List<RefPoint> ReadFileToList(string pathName)
		{
			List<RefPoint> refP						= new List<RefPoint>();

			#region STEP 1: read lines of File into List<String>

			FileStream fs							= null;
			StreamReader sr							= null;
			List<string> sl							= new List<string>();

			string s								= "";

			isUsed = false;

			// Every numeric value read is divided by this factor; for example, a factor of 1000
			// turns 2500000 in the file into 2500.
			double correction						= um.BigDistanceUnit.ConversionFactor;

			try
			{
				fs									= new FileStream(pathName, FileMode.Open, FileAccess.Read);
				sr									= new StreamReader(fs, Encoding.Default);

				while ((s = sr.ReadLine()) != null)
				{
					sl.Add(s);
				}

				sr.Close();
				sr.Close();
			}
			catch (Exception e)
			{
				errorCode							= -1;
				errorMsg							= e.Message;
				
				if ( sr != null)
					sr.Close();

				if ( fs != null)
					fs.Close();

				return refP;
			}

			if ( sl.Count == 0)
			{
				errorCode							= -2;
				return refP;
			}
			
			#endregion // end of STEP 1

			
			#region STEP 2: Get Separator

			int lineCnt								= 0;
			int countCommas							= 0;
			int countSemiColons						= 0;

			for ( int i =0; i < sl.Count; i++)
			{
				s									= (sl[i]).ToString();

				// Lines starting with these prefixes and empty lines are neither counted nor
				// imported.
				if (	!s.StartsWith(  "META")
					&&	!s.StartsWith(  "#mta")
					&&	!s.StartsWith(  "#MTA")
					&&	!s.StartsWith( "Header")
					&&	s.Length		!= 0
					)
				{
					lineCnt					   += 1; 

					foreach (char c in s)
					{
						if ( c == ';')
						{
							countSemiColons	   += 1;
						}
						else if ( c == ',')
						{
							countCommas		   += 1;
						}
					}
				}
			}

			// The semicolon test needs on average two semicolons per data line after the first;
			// for example, 11 data lines need at least 20 semicolons.
			int refLines					= (lineCnt -1)*2;
			// Files that are not .csv always use semicolons; .csv files use commas unless the
			// semicolon count reaches refLines.
			string sep						= ";";

			if ( Path.GetExtension(pathName).ToLower() ==  ".csv")
			{
				sep							= ",";
				if ( countSemiColons > 0 && countSemiColons >= refLines)
				{
					sep						= ";";
				}				
			}
			#endregion STEP 2
	
			#region STEP 3: identify header and add all coord lines in CSV-file into list of refpoints

			// Only the error code is reset here; an I/O error ends the method earlier with -1 or
			// -2.
			errorCode						= 0;
			numbPointsInvalidCoords			= 0;

			bool valid						= false;
			int readCnt						= 0;						// number of processed lines
			
			using ( GroupUpdate tg = new GroupUpdate(df))
			{
				for (int i = 0; i < sl.Count; i++)
				{
					readCnt				   += 1;
					valid					= true;
					s						= (sl[i]).ToString();

					if (	!s.StartsWith(  "META" )
						&&	!s.StartsWith(  "#mta" )        
						&&	!s.StartsWith(  "#MTA" )
						&&	!s.StartsWith( "Header")
						&&	s.Length		!= 0
						)
					{
						#region STEP 3.1: split string into single characters (via tokens)

						StringTokenizer st				= new StringTokenizer( s, sep);
						string[] sta					= st.Tokens;

						// Lines with fewer than two tokens are skipped without an error.
						if (!(st.countTokens() < 2))
						{
						#endregion STEP 3.1

							#region STEP 3.2: read content from tokens (tokenized values from file)

							string 	id					= "";
							// 1.0E+8 stands for a value that is not in the file: its column is -1
							// or beyond the token count.
							double	east				= 1.0E+8; 
							double	north				= 1.0E+8;
							double	elev				= 1.0E+8;
							double	chainage			= 1.0E+8;
							string 	cs					= "";

							try
							{ 
								// string
								if ( (csvRPO.NamePosition >= 0) && csvRPO.NamePosition < sta.Length)
								{ 
									id					= sta[ csvRPO.NamePosition];
								}

								// double
								if ( (csvRPO.ChainagePosition >= 0) && csvRPO.ChainagePosition < sta.Length)
								{ 
									chainage			= Format.ToDouble( sta[ csvRPO.ChainagePosition]) / correction;
								}

								// double								
								if ( (csvRPO.EastPosition >= 0) && csvRPO.EastPosition < sta.Length)
								{
									east				= Format.ToDouble( sta[ csvRPO.EastPosition]) / correction;
								}

								// double								
								if ( (csvRPO.NorthPosition >= 0) && csvRPO.NorthPosition < sta.Length)
								{
									north				= Format.ToDouble( sta[ csvRPO.NorthPosition]) / correction;
								}

								// double								
								if ( (csvRPO.ElevationPosition >= 0) && csvRPO.ElevationPosition < sta.Length)
								{
									elev				= Format.ToDouble( sta[ csvRPO.ElevationPosition]) / correction;
								}

								// string
								if ( (csvRPO.CodePosition >= 0) && csvRPO.CodePosition < sta.Length)
								{
									cs					= sta[ csvRPO.CodePosition];
								}
							
								// stop after Input > 1 Billion
								if ( Math.Abs( east) > 1.0E+9 || Math.Abs( north) > 1.0E+9)
								{
									numbPointsInvalidCoords += 1;
									continue;
								}

								// valid is cleared only after the range check, so the catch sets
								// -6 only for failures from this point on.
								valid					= false;

								RefPoint rp				= new MemRefPoint();

								rp.Init(	null, 
											DataChecker.ValidateStringNoWhiteSpace(id), 
											DataChecker.ValidateStringNoWhiteSpace(cs), 
											chainage, east, north, elev);
								refP.Add(rp);

							#endregion STEP 3.2
							}
							catch
							{
								// When valid is still true, the exception came from parsing a
								// number, and the line is skipped without an error code.
								if ( !valid)
									errorCode	= -6;
							}
						}
					}							
						
				} // end of for(loop)

			}	// end of using
				  
			// -6 discards all points read; otherwise an empty result gives -7, and skipped
			// out-of-range points give -8 while the other points are kept.
			if ( errorCode == -5 || errorCode == -6)
			{
				refP.Clear();			
			}
			else if ( refP.Count == 0)
			{
				errorCode							= -7; 		// kein Text gelesen
			}
			else if ( numbPointsInvalidCoords > 0)
			{
				errorCode							= -8;
			}

			#endregion // end of STEP 3
			return refP;
		}


		/// <summary>
		/// Lesen einer einfachen Refpoint- Liste
		/// verwendet für Punkte in CSV mit Name, x, y, z und Code in fester Reihenfolge
		/// </summary>
		/// <returns></returns>
		List<RefPoint> ReadTextFileToListOfPoints( string pathName)
		{
			List<RefPoint> refP						= new List<RefPoint>();
      
			#region STEP 1: read lines of File into List<String>

			FileStream fs							= null;
			StreamReader sr							= null;
			List<string> sl							= new List<string>();

			string s								= ""; 
			isUsed									= false;

			double correction						= um.BigDistanceUnit.ConversionFactor;

			// einlesen in String Buffer
			try
			{
				fs									= new FileStream( pathName, FileMode.Open, FileAccess.Read);
				sr									= new StreamReader( fs);

				while((s = sr.ReadLine()) != null)
				{
					sl.Add(s);
				}

				sr.Close();
				sr.Close();
			}
			catch (Exception e)
			{
				errorCode							= -1;
				errorMsg							= e.Message;

				if ( sr != null)
					sr.Close();

				if ( fs != null)
					fs.Close();

				return refP;
			}

			if ( sl.Count == 0)
			{
				errorCode							= -2;
				return refP;
			}
			
			#endregion // end of STEP 1

			
			#region STEP 2: Get Separator

			int lineCnt								= 0;
			int countCommas							= 0;
			int countSemiColons						= 0;

			for ( int i =0; i < sl.Count; i++)
			{
				s									= (sl[i]).ToString();

				// Here empty lines are not filtered; they have fewer than 4 tokens and are skipped
				// below.
				if (	!s.StartsWith( "!")
					&&	!s.StartsWith( "METADAT")
					&&	!s.StartsWith( "#mta")
					&&	!s.StartsWith( "#MTA")
					)
				{
					lineCnt					   += 1; 

					foreach (char c in s)
					{
						if ( c == ';')
						{
							countSemiColons	   += 1;
						}
						else if ( c == ',')
						{
							countCommas		   += 1;
						}
					}
				}
			}

			// Same rule as in ReadFileToList, but non-.csv files default to comma here.
			int refLines					= (lineCnt -1) * 2;

			string sep						= ",";

			if ( Path.GetExtension(pathName).ToLower() ==  ".csv")
			{
				sep							= ",";

				if ( countSemiColons > 0 && countSemiColons >= refLines)
				{
					sep						= ";";
				}
			}
			
			#endregion STEP 2
			
			#region STEP 3: identify header and add all coord lines in CSV-file into list of refpoints

			// Unlike ReadFileToList, errorCode is not reset here, so a code left from an earlier
			// read on this instance remains.
			numbPointsInvalidCoords			= 0;

			bool valid						= false;
			
			int readCnt						= 0;						// number of processed lines
			int writeCnt					= 0;						// number of inserted lines

			using ( GroupUpdate tg = new GroupUpdate(df))
			{
				for (int i = 0; i < sl.Count; i++)
				{
					#region Abschnitt 3.1 split strings into single characters (via tokens)

					readCnt				   += 1;
					valid					= true;
					s						= (sl[i]).ToString();

					if (	!s.StartsWith(  "!")
						&&	!s.StartsWith(  "METADAT")
						&&	!s.StartsWith(  "#mta")
						&&	!s.StartsWith(  "#MTA")
						)
					{
					
						StringTokenizer ss				= new StringTokenizer( s, sep);

						// Fixed order is name, east, north, elevation, then an optional code; at
						// least 4 tokens are needed.
						if (ss.countTokens() >= 4)
						{
					#endregion Abschnitt 3.1
						
							#region   3.2 read content from tokens (tokenized values from file)

							try 
							{
								writeCnt++;

								string id				= ss.nextToken();
								double east				= Format.ToDouble( ss.nextToken()) / correction; 
								double north			= Format.ToDouble( ss.nextToken()) / correction;
								double elev				= 1.0E+8;
								string test				= ss.nextToken();
								// An empty elevation token keeps the 1.0E+8 value that means no
								// elevation.
								if ( test!=null && test.Length >0)
								{
									elev				= Format.ToDouble( test) / correction;
								}

								double chainage			= 1.0E+8;
								string cs				= "";
								// countTokens is called after four nextToken calls; its result
								// depends on how StringTokenizer counts.
								if ( ss.countTokens() > 4)
								{
									cs					= ss.nextToken();
								}
							
								// stop after Input > 1 Billion
								if ( Math.Abs( north) > 1.0E+9 || Math.Abs(east) > 1.0E+9)
								{
									numbPointsInvalidCoords += 1;
									continue;
								}
	
								valid					= false;

								RefPoint rp				= new MemRefPoint();								
								
								rp.Init( null, 
										DataChecker.ValidateStringNoWhiteSpace(id), 
										DataChecker.ValidateStringNoWhiteSpace(cs), 
										chainage, east, north, elev);
								
								refP.Add(rp);

							#endregion Abschnitt 3.2
							}
							catch 
							{
								if ( !valid)
									errorCode			= -6;
							}
						}
					}
					
				}	// end of for(loop) reading lines
			}

			if ( errorCode == -5 || errorCode == -6)
			{
				refP.Clear();			
			}
			else if ( refP.Count == 0)
			{
				errorCode							= -7; 		// kein Text gelesen
			}
			else if ( numbPointsInvalidCoords > 0)
			{
				errorCode							= -8;
			}

			#endregion // end of STEP 3
			return refP;
		}


		/// <summary>
		/// finde zugehörige RefPointList
		/// </summary>
		private RefPointList IdenticalExpRefPointLayout( List<RefPoint> refPoints)
		{
			List<RefPointList> allRefPointLists	= df.GeoData.RefPoints;
			byte[] hash							= null;
	
			if ( allRefPointLists.Count > 0)
			{
				// compute hash code for refPoints (if it's needed outside the loop, too)
				hash							= Hasher.CalcHash( refPoints, true);

				foreach( RefPointList rpl in allRefPointLists)
				{
					// The checksum of every existing list is recomputed from the database on each
					// call, and the first match wins.
					byte[] chash				= Hasher.CalcHash( rpl, true);

					if ( Hasher.Compare( hash, chash))
					{
						return rpl;		
					}
				}
			}

			return null;   // no referenceLayout with same checkSum found,
		}

		
		/// <summary>
		/// Wenn  true, wird refPointList (egal ob bereits vorhanden oder gerade neu eingelesen) nicht automatisch unter Layout
		/// gelöscht
		/// </summary>
		public RefPointList RefPointData
		{
			get
			{
				// Reading this property marks the list as used, so Dispose no longer deletes it.
				isUsed								= true;
				return refPointList;
			}
		}


		string errorMsg							= "";
		public string ErrorMsg
		{
			get{ return errorMsg;}
		}


		public int ErrorCode
		{
			get{ return errorCode;}
		}


		int errorLine							= -1;
		public int ErrorLineNumb
		{
			get{ return errorLine;}
		}


		/// <summary>
		/// Zahl der Punkte außerhalb der Gültigkeit, die nicht übernommen wurden.
		/// </summary>
		public int NumbPointsInvalidCoords
		{
			get{ return numbPointsInvalidCoords;}
		}
		#region dispose

		public void Dispose()
		{
			// Only with hide set, and only when RefPointData was never read, is the list deleted
			// on Dispose, even if it was passed in; an identical existing list that was reused is
			// kept.
			if (hide)
			{
				if (!isUsed)
				{
					if (refPointList != null)
					{
						refPointList.Delete();
					}
				}
			}
		}
		#endregion
	}
}
