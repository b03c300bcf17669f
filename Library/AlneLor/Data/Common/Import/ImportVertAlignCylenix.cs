using System;
using System.IO;
using System.Collections.Generic;

using AlneLor.Data.Common.GVP;
using AlneLor.Data.Helper;
using Veldemex.Units;

namespace AlneLor.Data.Common.Import
{
	/// <summary>
	/// Einlesen einer Vertikal- Alignment im Cylenix Format.
	/// </summary>
	public class ImportVertAlignCylenix
	{
		VerticalAlignment vAlign;

		GeoData gdata;
		DataFactory df;

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="dataFactory"></param>
		public ImportVertAlignCylenix( DataFactory dataFactory)
		{
			this.gdata		= dataFactory.GeoData;
			this.df			= dataFactory;
		}

		/// <summary>
		/// Einlesen aus einer Datei ala CYLENIX Vertikalalignement
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="vertAlignRoundingMethod"></param>
		/// <returns></returns>
		public bool ReadFile( string fileName, VertAlignRoundingMethod vertAlignRoundingMethod)
		{
			bool ok			= false;

			string vertName	= Path.GetFileNameWithoutExtension( fileName);

			try
			{
				using ( FileStream fs = new FileStream( fileName, FileMode.Open, FileAccess.Read))
				{
					using ( StreamReader sr = new StreamReader(fs))
					{
						// The alignment is named after the file name without extension.
						ok		= ReadStream( vertName, sr, vertAlignRoundingMethod);

					} // using  (StreamReader sr = new StreamReader(fs))

				} // using ( FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			}
			catch (Exception e)
			{
				errorCode		= -1;
				errorMsg		= e.Message;

				ok				= false;
			}
		
			return ok;
		}


		/// <summary>
		/// Einlesen aus einem StreamReader des CYLENIX Vertikalalignements.
		/// </summary>
		public bool ReadStream( string vertName, StreamReader streamReader, VertAlignRoundingMethod vertAlignRoundingMethod)
		{
			List<string> inputLines	= new List<string>();
			string s				= "";

			while ( ( s = streamReader.ReadLine()) != null)
			{
				inputLines.Add( s);
			}

			if ( inputLines.Count == 0)
			{
				errorCode		= -2; 
				return false;
			}
	
			return ReadInputLines( vertName, inputLines, vertAlignRoundingMethod);
		}


		/// <summary>
		/// lesen aus CSV, je Zeile chainage, radius, rundungslänge (für die Rundung an der Stelle)
		/// </summary>
		public bool ReadInputLines( string vertName, List<string> inputLines, VertAlignRoundingMethod vertAlignRoundingMethod)
		{
			double elev1		= 1.0E+8;

			if ( inputLines.Count == 0)
			{
				errorCode		= -2;
				return false;
			}

			#region create VerticalAlignment
			try
			{
				// The alignment is created before any line is parsed; if creation fails, -3 is
				// returned and nothing has been written.
				vAlign		= gdata.CreateVerticalAlignment();
				vAlign.Init( DataChecker.ValidateString( vertName));
			}
			catch
			{
				errorCode	= -3; 
				return false;
			}
			#endregion


			int writeCnt	= 0;
			bool readFailed	= false;
			bool tokenInvalid= false;															
			int lineNumb	= 0;

			using	( GroupUpdate tg = new GroupUpdate(df))
			{
				string s	= "";

				#region try{ read input lines

				try
				{
					// STEP 3.1: split input lines and read values
					StringTokenizer ss = null;

					for (int i = 0; i < inputLines.Count; i++)
					{
						lineNumb++;
						s		= inputLines[i];

						if ( !s.StartsWith(  "METADATA"))
						{
							// This format always uses commas, regardless of file extension.
							ss	= new StringTokenizer( s, ",");

							if (ss.countTokens() == 1)
							{
								// den kann man ignorieren, ist das Delta vom Spalt nochmal in der Datei
								tokenInvalid = true;

								// A line with one token must be an integer; its value is
								// discarded, but a non-integer line causes -6.
								Convert.ToInt32(ss.nextToken());

								tokenInvalid = false;
							}
							else if ( ss.countTokens() == 3)
							{
								// STEP 3.2: read values
								tokenInvalid = true;

								double chainage		= Format.ToDouble( ss.nextToken());
								double radius		= Format.ToDouble( ss.nextToken());
								double roundingLen	= Format.ToDouble( ss.nextToken());

								// In the last line only, a rounding length of 999 means no
								// rounding.
								if ( i == inputLines.Count -1 && Math.Abs(roundingLen -999)<0.0001)
								{
									roundingLen		= 0;
								}

								VertAlignRoundingType vertRoundingType	= VertAlignRoundingType.NONE;

								// The sign of the rounding length sets the type: below zero is
								// HILLTOP, above zero is TUB, and within 0.0001 of zero is NONE.
								if ( Math.Abs(roundingLen) > 0.0001)
								{
									if ( roundingLen < 0)
										vertRoundingType	= VertAlignRoundingType.HILLTOP;
									else
										vertRoundingType	= VertAlignRoundingType.TUB;
								}
								writeCnt++;
								tokenInvalid	= false;

								gdata.CreateVerticalAlignmentElement().Init( 
									vAlign, 
									chainage,
									radius,
									roundingLen,
									elev1,
									vertRoundingType,
									vertAlignRoundingMethod,
									elev1,
									elev1,
									elev1, 
									elev1, 
									elev1, 
									elev1);
							}
							else
							{
								// Any line with neither 1 nor 3 tokens stops the import with -5;
								// elements already written stay on vAlign.
								errorLineNumb	= lineNumb;
								errorCode		= -5;
								// Leaving here or from the catch runs the cleanup below, so a
								// partly filled vAlign is removed from the store.
								readFailed		= true;
								break;
							}
						}
					}
				}
				catch
				{
					errorLineNumb	= lineNumb;

					if ( tokenInvalid)
						errorCode		= -6;
					else
						errorCode		= -7;

					readFailed		= true;
				}
				#endregion					
				

			}	// end of using (GroupUpdate tg = new GroupUpdate(df)

			// Elements is read from the database again here.
			if ( !readFailed && writeCnt > 0 && vAlign.Elements.Count > 0)
			{
				return true;
			}
			
			// delete the new invalid vAlign-object
			try
			{
				vAlign.Delete();
			}
			catch
			{

			}
			finally
			{ 
				vAlign					= null;
			}

			if ( readFailed)
				return false;

			// no vAlign-object was created
			errorCode				= -8;
			return false;				
		}

		#region Properties

		/// <summary>
		/// neue Vertikale Eigenung
		/// </summary>
		public VerticalAlignment VertAlignment
		{
			get
			{
				return vAlign;
			}
		}
		string errorMsg					= "";
		public string ErrorMsg
		{
			get{ return errorMsg;}
		}

		int errorCode					= 0;
		public int ErrorCode
		{
			get{ return errorCode;}
		}


		int errorLineNumb							= -1;
		public int ErrorLineNumb
		{
			get{ return errorLineNumb;}
		}
		#endregion
	}
}
