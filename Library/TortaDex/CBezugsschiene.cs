/*
 * Divides an alignment into station stretches, each tagged with a reference rail of Left, Right or
 * the undecided Right_AND_Left, and answers which rail applies at a given station. Assigning Achse
 * rebuilds the stretch table from the ELEMENT_KURVE entries in Achse.K. Wherever a line element
 * starts with differing superelevation values, it also reads the ELEMENT_UEBER entries in U
 * through UeberhoehungInStation, then fills undecided stretches from their neighbours.
 * BezugUEZurKilometerierung, Mode and Kilometer must be set before Achse, because the rebuild
 * reads them to convert stations between geometric and chainage values.
 * GetLageBezugsschienenstrang looks up the table and falls back to the opposite of
 * GetHoehenBezugsschienenstrang. GetHoehenBezugsschienenstrang tries the sampled superelevation,
 * the table, a fresh superelevation scan and neighbouring stretches in turn, and throws when none
 * decides.
 */
using System;
using System.Collections.Generic;
using IxmeTix;
using IxmeTix.Berechnung;

namespace TortaDex
{
	/// <summary>
	/// The table is rebuilt only when Achse is assigned, so replacing Kilometer afterwards leaves
	/// the existing table unchanged.
	/// </summary>
	public class CBezugsschiene // class for ascertaining the relation rail
	{
		//Hier wird der Bereich in einer Trasse festgelegt, an dem eine bestimmte Schiene Bezugshöhe ist
		//Das bedingt auch die Start und Zielstationen der Bereiche.
		internal struct Bezugsschienenbereiche // here the area is laid down in a slewing scheme, at which a certain rail is dimension height 
		{
			/// <summary>
			/// Start of the stretch; lookups treat it as inclusive, and only the first stretch gets
			/// a 0.0001 widening below it.
			/// </summary>
			public double Von_Station; 
			/// <summary>
			/// End of the stretch, exclusive in GetLageBezugsschienenstrang except for the last
			/// stretch, which is widened by 0.0001; entries with both stations 0 coming from
			/// Get_Bezugsschiene_aus_UE are unfilled slots.
			/// </summary>
			public double Bis_Station;
			/// <summary>
			/// Right_AND_Left marks a stretch whose rail is not yet decided.
			/// </summary>
			public CTrasse.Direction Bezugsschiene;
		}
		private CTrasse myTrasse; // axis
		private CTrasse myKilom; // kilometration
		/// <summary>
		/// Set only by the Achse setter and read by both public queries, so Achse must be assigned
		/// before either is called.
		/// </summary>
		private Bezugsschienenbereiche[] bezugsschienenbereiche;
		/// <summary>
		/// When true, superelevation is read from Kilometer instead of Achse, and stations are
		/// converted to chainage with Mode before sampling.
		/// </summary>
		private bool BezugUEZurKilometerierung; 
		private CTrasse.CALC_STATION_MODE Mode;
		
		public CTrasse Achse // axis
		{
			set
			{
				 myTrasse = value;
				// The rebuild reads Kilometer, Mode and BezugUEZurKilometerierung, so those must
				// already hold their final values.
				bezugsschienenbereiche = GetBezugsschienenbereiche(); // ascertain relation rail areas
			}
			get { return myTrasse; } // get axis line
		}
		
		public CTrasse Kilometer // kilometration
		{
			set { myKilom = value; }
			get { return myKilom; } // get kilometration
		}
		
		public CBezugsschiene(CTrasse Achse, bool bBezUEAufKM, CTrasse Kilometrierung, CTrasse.CALC_STATION_MODE Mode) // constructor
		{
			BezugUEZurKilometerierung=bBezUEAufKM;
			this.Mode = Mode;
			Kilometer = Kilometrierung;
			// Assigned last because its setter builds the stretch table from the fields set above.
			this.Achse = Achse;
		}
		public CBezugsschiene(CCylenixCalc someAlignment)
		{
			Kilometer = someAlignment.Kilometer;
			// IndBerKmtr selects the conversion mode used whenever stations are mapped between
			// Achse and Kilometer.
			if (someAlignment.IndBerKmtr == true)
				this.Mode = CTrasse.CALC_STATION_MODE.ChainageToPositionEquallyInStation;// hier handelt es sich um eine Berechnung im Kilometerstationierung
			else
				this.Mode = CTrasse.CALC_STATION_MODE.ChainageToDistanceEquallyInStation; // hier handelt es sich um eine Berechnung im Richtungsstationierung
			

			BezugUEZurKilometerierung = someAlignment.UeBezugZuKmtr;
			// As in the other constructor, Achse comes last so the table is built with the
			// kilometration settings already in place.
			Achse = someAlignment.Achse;
		}
		/// <summary>
		/// Builds the stretch table from the axis elements. An axis with fewer than two elements,
		/// or with only clothoids and circles, yields an empty table.
		/// </summary>
		private Bezugsschienenbereiche[]  GetBezugsschienenbereiche()// ascertain relation rail areas
		{
			List<CTrasse.ELEMENT_KURVE> zwischen  = myTrasse.K;
			List<Bezugsschienenbereiche> result=new List<Bezugsschienenbereiche>();
			CTrasse.ELEMENT_KURVE[] ende = new CTrasse.ELEMENT_KURVE[zwischen.Count];
			int v = 0;
			foreach (CTrasse.ELEMENT_KURVE elem in zwischen) 
			{
				ende[v] = elem;
				v++;
			}
			// Each stretch runs from element i to element i+1, so the last element only supplies
			// an end station.
			for (int i=0; i <ende.Length-1; i++)
			{
				Bezugsschienenbereiche bsre = new Bezugsschienenbereiche();
				// Elements of any other type, such as _cant, form one stretch up to the next
				// element, with the rail from Get_Bezugschiene.
				if(ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._line && 
					ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._elevation && 
					ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._clothoid && 
					ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._circle)
				{
					bsre.Bezugsschiene = Get_Bezugschiene(ende[i]);
					bsre.Von_Station = ende[i].station;
					bsre.Bis_Station = ende[i +1].station;
					result.Add(bsre);
				
				}

				// Taken together, the four tests hold exactly when the element is a _line.
				if(ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._elevation && 
					ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._clothoid && 
					ende[i].art!=CTrasse.ELEMENT_KURVE.ElementType._circle && 
					ende[i].art==CTrasse.ELEMENT_KURVE.ElementType._line )
				{
					bsre.Von_Station = ende[i].station;
					double ziel = ende[i +1].station;

					bool vorhanden=false;
					// if super-elevations are available, transfer the station 
					// to the equivalent value of the axial superelevation


					vorhanden=SuperElevationAvailable(bsre.Von_Station,ziel);
					// A line whose start shows differing superelevation values is split at the
					// stations returned by Get_Bezugsschiene_aus_UE instead of forming one
					// stretch.
					if(vorhanden)
					{
						Bezugsschienenbereiche[] array = Get_Bezugsschiene_aus_UE(bsre.Von_Station, ziel);// ascertain relation rail from superelevation
						if(array.Length!=0)
						{
							for(int z=0; z<array.Length; z++)
							{
								// Slots with both stations 0 are the unfilled tail of the array
								// from Get_Bezugsschiene_aus_UE and are skipped.
								if(array[z].Von_Station !=0 || array[z].Bis_Station!=0)
								{
									if(array[z].Bezugsschiene==CTrasse.Direction.Right_AND_Left)
									{
										try
										{
											// An undecided stretch followed by an _elevation
											// element takes the rail of the last stored stretch;
											// when result is still empty, the index throws and the
											// catch leaves the stretch undecided.
											if(ende[i+1].art==CTrasse.ELEMENT_KURVE.ElementType._elevation)
												array[z].Bezugsschiene=result[result.Count-1].Bezugsschiene;
										}
										catch {}
									}
									
									result.Add(array[z]);
								}
							}
						}
					}

					if(!vorhanden)
					{	
						// Without superelevation, the line's rail comes from its neighbouring
						// elements.
						int ii=i+1;
						if(ende[ii].art==CTrasse.ELEMENT_KURVE.ElementType._elevation)
						{
							int test=ii;
							ii=i-1;

							// A line at index 0 before an _elevation element has nothing behind it
							// and stays undecided.
							if(ii<0)
							{
								bsre.Bis_Station = ende[i+1].station;
								bsre.Bezugsschiene = CTrasse.Direction.Right_AND_Left;
								result.Add(bsre);
							}

							else
							{
							// Walks back over preceding line elements; index 0 is used even if it
							// is a line, which Get_Bezugschiene reports as undecided when both
							// radii are 0.
							while(ii>0 && ende[ii].art==CTrasse.ELEMENT_KURVE.ElementType._line)
							{
								ii--;
							}

							// The stretch ends at the _elevation element itself.
							bsre.Bis_Station = ende[test].station;
							bsre.Bezugsschiene = Get_Bezugschiene(ende[ii]);

							result.Add(bsre);
							}
						}
						else
						{
							// Two lines in a row give an undecided stretch, which the fill passes
							// below resolve later.
							if(ende[ii].art==CTrasse.ELEMENT_KURVE.ElementType._line)
							{
								bsre.Bis_Station = ende[i+1].station;
								bsre.Bezugsschiene = CTrasse.Direction.Right_AND_Left;
								result.Add(bsre);
							}
							else
							{
								// Any other following element extends the stretch to the element
								// after it and gives it that following element's rail; e.g. a line
								// at 100, a clothoid at 250 and a circle at 330 give one stretch
								// from 100 to 330 with the clothoid's rail. If no element follows,
								// nothing is added.
								ii++;
								if(ii<ende.Length)
								{
									bsre.Bis_Station = ende[ii].station;
									bsre.Bezugsschiene = Get_Bezugschiene(ende[ii-1]);
									result.Add(bsre);
								}
							}
						}
					}

				}
			}
			Bezugsschienenbereiche[] backResult = new Bezugsschienenbereiche[result.Count];
			int w=0;
			foreach(Bezugsschienenbereiche erg in result)
			{
				backResult[w]=erg;
				w++;
			}			
			
			CTrasse.Direction oldErg= backResult.Length > 0 ? backResult[backResult.Length-1].Bezugsschiene : CTrasse.Direction.Left; // If no relation rail could be ascertained test backwards
			int counter=backResult.Length-1;
			bool keinErgebnis = false;
			// Trailing undecided entries take the rail of the nearest decided entry before them;
			// e.g. [Left, Right_AND_Left, Right_AND_Left] stops with counter 1 and becomes all
			// Left. A single undecided entry becomes Left, while an all-undecided table of several
			// entries reaches the break with nothing changed and is handled further down.
			if(oldErg == CTrasse.Direction.Right_AND_Left)
			{
				while(oldErg == CTrasse.Direction.Right_AND_Left)
				{
					if(counter==0)
						oldErg=CTrasse.Direction.Left;
					else if(backResult[counter-1].Bezugsschiene == CTrasse.Direction.Right_AND_Left)
					{
						counter--;
						if(counter<=0)
						{
							break;
						}
					}
					else
					{
						oldErg=backResult[counter-1].Bezugsschiene;
						keinErgebnis = true;
					}
				}

				for(int k=counter; k<backResult.Length; k++)
				{
					backResult[k].Bezugsschiene=oldErg;
				}
			}

			// Each remaining undecided entry takes its successor's rail; because y runs downward,
			// a run takes the rail of the first decided entry after it, e.g. [Right_AND_Left,
			// Right_AND_Left, Right, Left] becomes [Right, Right, Right, Left].
			for(int r=0; r<backResult.Length; r++)
			{
				for(int y=backResult.Length-2; y>=0; y--)
				{
					if(backResult[y].Bezugsschiene == CTrasse.Direction.Right_AND_Left)
						backResult[y].Bezugsschiene = backResult[y+1].Bezugsschiene;
				}
			}

			// keinErgebnis ends true once any entry is decided; if it stays false, every entry
			// becomes Left, so after these steps no entry in the table remains Right_AND_Left.
			for(int ii=0; ii<backResult.Length; ii++)
				if(backResult[ii].Bezugsschiene!=CTrasse.Direction.Right_AND_Left)
					keinErgebnis = true;

			if(!keinErgebnis)
			{
				for(int ii=0; ii<backResult.Length; ii++)
					backResult[ii].Bezugsschiene=CTrasse.Direction.Left;
			}

			return backResult;
		}
		
		/// <summary>
		/// Returns the first entry of Achse.K, in list order, whose station is at least the given
		/// station; throws 3004 when no entry qualifies.
		/// </summary>
		private CTrasse.ELEMENT_KURVE Get_Achselement_From_Station(double station)
		{
			CTrasse.ELEMENT_KURVE back = new CTrasse.ELEMENT_KURVE();
			for(int i=0; i<Achse.K.Count; i++)
				if(Achse.K[i].station>=station)
				{
					return Achse.K[i];
				}
			throw new CylenixException("3004","Axis index could not be ascertained!");
		}

		/// <summary>
		/// Splits the geometric range Anfangsstation to Endstation at the stations of the entries
		/// in U and gives each piece a rail; the returned stations are geometric.
		/// </summary>
		private Bezugsschienenbereiche[] Get_Bezugsschiene_aus_UE (double Anfangsstation, double Endstation)// ascertain relation rail from superelevation
		{
			double ursAnfangsstation = Anfangsstation;
			double ursEndstation = Endstation; // save service and end station 

		
			if(BezugUEZurKilometerierung)
			{
				// With the kilometration reference, the range is mapped to chainage; a NaN from
				// the mapping is replaced below by the first or last station of Kilometer.K.
				Anfangsstation = CTrasse.GeomStationToChanaigeStation(Achse, Kilometer, Anfangsstation, Mode);
				Endstation = CTrasse.GeomStationToChanaigeStation(Achse, Kilometer, Endstation, Mode);
				
				if(Kilometer.K.Count > 0) // if kilometration length greater 0 
				{
					if(System.Double.IsNaN(Anfangsstation)) 
						Anfangsstation = Kilometer.K[Kilometer.K.Count-Kilometer.K.Count].station; // first station of the calculation area
					
					if(System.Double.IsNaN(Endstation)) 
						Endstation = Kilometer.K[Kilometer.K.Count-1].station; // last station of the calculation area															  
				}
			}
			// These differences turn chainage results back into geometric stations; e.g. a start
			// of 1000 mapped to 1200 gives -200, so an entry at chainage 1250 ends a stretch at
			// 1050. Without the kilometration reference, both are 0.
			double offsetZuAchse = ursAnfangsstation - Anfangsstation; // in this case absolut offset axis
			double offsetZuKilometer = ursEndstation - Endstation; // in this case absolut offset kilometration
			
			List<Bezugsschienenbereiche> backresults = new List<Bezugsschienenbereiche>() ;

			CTrasse.ELEMENT_UEBER[] compareArray;
			if(BezugUEZurKilometerierung)
				compareArray = new CTrasse.ELEMENT_UEBER[Kilometer.U.Count];
			else
				compareArray = new CTrasse.ELEMENT_UEBER[Achse.U.Count];
			{
				// An empty U list yields no stretches.
				if(!BezugUEZurKilometerierung)
				{
					if(Achse.U.Count < 1)
						return new Bezugsschienenbereiche[0];
				}
				else
				{
					if(Kilometer.U.Count < 1)
						return new Bezugsschienenbereiche[0];
				}
			}
			int i=0;
			if(!BezugUEZurKilometerierung)
			{
				foreach(CTrasse.ELEMENT_UEBER elem in Achse.U)
				{
					compareArray[i] = elem;
					i++;
				}
			}
			else
			{
				foreach(CTrasse.ELEMENT_UEBER elem in Kilometer.U)
				{
					compareArray[i] = elem;
					i++;
				}
			}

			int firsthit = 0; 
			double oldAnfangsstation = Anfangsstation; 
			// Each entry before the last closes a stretch from the current start to its own
			// station, clamped to the end, and the start then moves to that stretch's end. Once
			// the end is reached, later entries give zero-length stretches, which are dropped when
			// copying.
			for(i=0; i<compareArray.Length; i++)
			{
				// skip superelevation elements in front of the initial station

				if(firsthit<1 && compareArray[i].station<Anfangsstation)
					continue;

				if( i<compareArray.Length-1)
				{
					firsthit=1;
					if(Anfangsstation<=compareArray[i].station)
					{
						Bezugsschienenbereiche back = new Bezugsschienenbereiche();
						back.Von_Station = Anfangsstation + offsetZuAchse; 
						back.Bis_Station = compareArray[i].station + offsetZuAchse;
						if( Endstation+offsetZuKilometer<compareArray[i].station + offsetZuAchse)
						{
							back.Bis_Station=Endstation + offsetZuKilometer;
						}
						oldAnfangsstation = back.Bis_Station;
						Anfangsstation = oldAnfangsstation - offsetZuAchse;


						back.Bezugsschiene = CTrasse.Direction.Right_AND_Left;
						// The rail comes from the values sampled at the stretch start. When either
						// ue2 or ra2 exceeds 0.000001, ue2 above ra2 gives Right and below gives
						// Left. Otherwise the entries from x onward are tried through
						// Get_BezugsschieneUE until one has ueber1 different from ueber2.
						for(int x=i; back.Bezugsschiene==CTrasse.Direction.Right_AND_Left && x<compareArray.Length; x++)
						{
							double ue1=double.NaN;
							double ue2=double.NaN;
							double ra1=double.NaN;
							double ra2=double.NaN;
							double ueDiff = double.NaN;

							if(BezugUEZurKilometerierung)
							{
								Kilometer.UeberhoehungInStation(back.Von_Station - offsetZuAchse, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
							}
							else
							{
								Achse.UeberhoehungInStation(back.Von_Station - offsetZuAchse, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
							}

							if(ue2 > 0.000001 || ra2 > 0.000001)
							{

                                if (ue2 > ra2)
                                {
                                    back.Bezugsschiene = CTrasse.Direction.Right;
                                    break;
                                }
                                else if (ue2 < ra2)
                                {
                                    back.Bezugsschiene = CTrasse.Direction.Left;
                                    break;
                                }
							}
							back.Bezugsschiene=Get_BezugsschieneUE(compareArray[x]);

						}
						backresults.Add(back);
					}
				}
				else
				{
					// The last entry closes the range: the stretch runs from the end of the
					// previous stretch to the end station.
					Bezugsschienenbereiche back = new Bezugsschienenbereiche();
					back.Von_Station = compareArray[i].station + offsetZuAchse;
					back.Von_Station = Anfangsstation + offsetZuAchse;
					back.Von_Station = oldAnfangsstation;
					back.Bis_Station = Endstation + offsetZuKilometer;

					back.Bezugsschiene = CTrasse.Direction.Right_AND_Left;
					for(int x=i; back.Bezugsschiene==CTrasse.Direction.Right_AND_Left && x<compareArray.Length; x++)
					{
						double ue1=double.NaN;
						double ue2=double.NaN;
						double ra1=double.NaN;
						double ra2=double.NaN;
						double ueDiff = double.NaN;


						if(BezugUEZurKilometerierung)
						{
							// For the closing stretch, the sample is taken 0.02 before its end
							// rather than at its start.
							Kilometer.UeberhoehungInStation(back.Bis_Station - offsetZuKilometer-0.02, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
						}
						else
						{
							Achse.UeberhoehungInStation(back.Bis_Station - offsetZuKilometer-0.02, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
						}

						if(ue2 > 0.000001 || ra2 > 0.000001)
						{

                            if (ue2 > ra2)
                            {
                                back.Bezugsschiene = CTrasse.Direction.Right;
                                break;
                            }
                            else if (ue2 < ra2)
                            {
                                back.Bezugsschiene = CTrasse.Direction.Left;
                                break;
                            }
						}
	
						back.Bezugsschiene=Get_BezugsschieneUE(compareArray[x]);

					}				
					// A zero-length closing stretch is not stored.
					if(back.Von_Station != back.Bis_Station)
						backresults.Add(back);
				}
			}


			Bezugsschienenbereiche[] back2;

			// Only stretches of nonzero length are copied to the front; the array keeps its full
			// size, so trailing slots stay default with both stations 0, which the caller skips.
			back2 = new Bezugsschienenbereiche[backresults.Count];
			int z=0;
			foreach(Bezugsschienenbereiche erg in backresults)
			{
				if(erg.Von_Station!=erg.Bis_Station)
				{
					back2[z]=erg;
					z++;
				}
			}			

			return back2;

		}
		
		/// <summary>
		/// ueber1 above ueber2 gives Right, below gives Left, and equal values leave the rail
		/// undecided.
		/// </summary>
		private CTrasse.Direction Get_BezugsschieneUE(CTrasse.ELEMENT_UEBER Elem)
		{
			if(Elem.ueber1>Elem.ueber2)
				return CTrasse.Direction.Right;
			else if(Elem.ueber1<Elem.ueber2)
				return CTrasse.Direction.Left;
			else
				return CTrasse.Direction.Right_AND_Left;
		}

		/// <summary>
		/// Reports whether ue2 and ra2 from UeberhoehungInStation differ at the start of the range,
		/// so the decision rests on that single sample; returns false when the chosen U list is
		/// empty.
		/// </summary>
		private bool SuperElevationAvailable( double Anfangsstation, double Endstation)
		{
			double ue1=double.NaN;
			double ue2=double.NaN;
			double ra1=double.NaN;
			double ra2=double.NaN;
			double ueDiff = double.NaN;
			

			// move the stations 0.002 [m] inwards

			if(BezugUEZurKilometerierung)
			{
				Anfangsstation = CTrasse.GeomStationToChanaigeStation(Achse, Kilometer, Anfangsstation +0.002, Mode);
				Endstation = CTrasse.GeomStationToChanaigeStation(Achse, Kilometer, Endstation-0.002, Mode);
			}
	

			CTrasse.ELEMENT_UEBER[] compareArray;
			if(BezugUEZurKilometerierung)
				compareArray = new CTrasse.ELEMENT_UEBER[Kilometer.U.Count];
			else
				compareArray = new CTrasse.ELEMENT_UEBER[Achse.U.Count];

			{
				if(BezugUEZurKilometerierung)
				{
					if(Kilometer.U.Count < 1)
						return false;
				}
				else
				{
					if(Achse.U.Count < 1)
						return false;
				}
			}
		
			
			int i=0;
			if(!BezugUEZurKilometerierung)
			{
				foreach(CTrasse.ELEMENT_UEBER elem in Achse.U)
				{
					compareArray[i] = elem;
					i++;
				}
			}
			else
			{
				foreach(CTrasse.ELEMENT_UEBER elem in Kilometer.U)
				{
					compareArray[i] = elem;
					i++;
				}
			}

			if(!BezugUEZurKilometerierung)
				Achse.UeberhoehungInStation(Anfangsstation, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
			else
				Kilometer.UeberhoehungInStation(Anfangsstation, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff);
			if(ue2 != ra2)
				return true;

			return false;
		}

		/// <summary>
		/// For _cant entries, one radius must be 0 and the sign of the other decides, e.g. radius1
		/// 0 and radius2 -500 gives Left, while a positive radius gives Right; any other pair stays
		/// undecided. Other types give Left for any negative radius, undecided when both radii are
		/// 0, and Right otherwise.
		/// </summary>
		private CTrasse.Direction Get_Bezugschiene(CTrasse.ELEMENT_KURVE Element)
		{
			if (Element.art==CTrasse.ELEMENT_KURVE.ElementType._elevation) 
				return CTrasse.Direction.Right_AND_Left;
			else if (Element.art==CTrasse.ELEMENT_KURVE.ElementType._cant) 
			{
				if(Element.radius1==0 && Element.radius2<0)
					return CTrasse.Direction.Left;
				else if(Element.radius1==0 && Element.radius2>0)
					return CTrasse.Direction.Right;
				else if(Element.radius1<0 && Element.radius2==0)
					return CTrasse.Direction.Left;
				else if(Element.radius1>0 && Element.radius2==0)
					return CTrasse.Direction.Right;
				else
					return CTrasse.Direction.Right_AND_Left;

			}
			else if (Element.radius1 < 0 || Element.radius2 < 0) 
				return CTrasse.Direction.Left;
			else if (Element.radius1==0 && Element.radius2==0) 
				return CTrasse.Direction.Right_AND_Left;
			else 
				return CTrasse.Direction.Right;
		}
		
		// liefert die Lage der Bezugsschiene
		public CTrasse.Direction GetLageBezugsschienenstrang(double Station) // return ascertain relation rail
		{
			// Looks up the stretch table first; when no stretch decides, it asks for the elevation
			// rail and returns the opposite side.
			CTrasse.Direction backValue=CTrasse.Direction.Right_AND_Left;
			CTrasse.Direction Directionwert = CTrasse.Direction.Right_AND_Left;
			double toleranz = 0.0001;

			// With an empty Achse.K, these return double.MinValue and double.MaxValue, so the
			// range check below throws for any ordinary station.
			double maxStation = GetMaxStation(Achse);
			double minStation = GetMinStation(Achse);
			if(Station>maxStation+toleranz || Station < minStation-toleranz) // exception if station is greater max. or smaler min. station
			{
				throw new CylenixException("3007","CTrasse.Direction relation rail could not be ascertained! The specified station is greater or smaler than the defined area.");
			}
			
			// Stretches are half-open, from Von_Station up to but excluding Bis_Station, and only
			// the first start and last end are widened by the tolerance, so a station exactly on a
			// shared boundary belongs to the later stretch.
			for(int i=0; i<bezugsschienenbereiche.Length; i++)
			{
				double toleranzvon=0;
				double toleranzbis=0;
				if(i==0)
					toleranzvon = toleranz;
				if(i==bezugsschienenbereiche.Length-1)
					toleranzbis = toleranz;
				if(Station>=(bezugsschienenbereiche[i].Von_Station-toleranzvon) && Station < (bezugsschienenbereiche[i].Bis_Station+toleranzbis))
				{
					backValue=bezugsschienenbereiche[i].Bezugsschiene;
					break;
				}
			}
			// The opposite side is returned: Right from GetHoehenBezugsschienenstrang yields Left,
			// and Left yields Right.
			if(backValue==CTrasse.Direction.Right_AND_Left)
			{
				CTrasse.Direction test = GetHoehenBezugsschienenstrang(Station); // if station is not allocable ascertain by means of dimension height
				if(test != CTrasse.Direction.Right_AND_Left)
				{
					if(test == CTrasse.Direction.Right)
						Directionwert = CTrasse.Direction.Left;
					else if(test == CTrasse.Direction.Left)
						Directionwert = CTrasse.Direction.Right;
				}

				return Directionwert;
			}

			return backValue;
		}

		private double GetMaxStation(CTrasse trasse)
		{
			double back = double.MinValue;
			for(int i = 0; i < trasse.K.Count; i++) // for axis element
			{
				if(trasse.K[i].station > back)
					back = trasse.K[i].station;
			}
			return back;
		}

		private double GetMinStation(CTrasse trasse)
		{
			double back = double.MaxValue;
			for(int i=0; i<trasse.K.Count; i++)
			{
				if(trasse.K[i].station<back)
					back = trasse.K[i].station;
			}
			return back;
		}

		// liefert die Lage der Bezugsschiene
		public CTrasse.Direction GetHoehenBezugsschienenstrang(double Station) // return ascertain relation rail
		{
			// Tries several sources in turn and returns the first that decides; every result taken
			// from stretch data is returned as the opposite side.
			double aktKmStation=double.NaN;
			CTrasse.Direction backValue=CTrasse.Direction.Right_AND_Left; 
			double ue1=double.NaN;  
			double ue2=double.NaN;
			double ra1=double.NaN;
			double ra2=double.NaN;
			double ueDiff = double.NaN;

			double toleranz = 0.0001;

			double maxStation = GetMaxStation(Achse);
			double minStation = GetMinStation(Achse);
			if(Station>maxStation+toleranz || Station < minStation-toleranz)// exception if station is greater max. or smaler min. station
			{
				throw new CylenixException("3006","Elevation relation rail could not be ascertained! The specified station is greater or smaler then the defined area.");
			}

			// Superelevation is sampled at the station itself, converted to chainage first when
			// the kilometration reference is set; ue2 below ra2 gives Right, above gives Left.
			if(BezugUEZurKilometerierung)
			{
				aktKmStation = CTrasse.GeomStationToChanaigeStation (Achse, Kilometer, Station, Mode);
				Kilometer.UeberhoehungInStation(aktKmStation, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff); 
			}
			else
			{
				Achse.UeberhoehungInStation(Station, ref ue2, ref ue1, ref ra2, ref ra1, ref ueDiff); 
			}

			if(ue2 < ra2)
				backValue = CTrasse.Direction.Right;
			else if(ue2 > ra2)
				backValue = CTrasse.Direction.Left;

			if(backValue!=CTrasse.Direction.Right_AND_Left)
				return backValue;

			if(backValue==CTrasse.Direction.Right_AND_Left)
			{
				int gefunden=0;
				// A match with a decided stretch stores the opposite rail, and the continue moves
				// on to the next stretch. A match with an undecided stretch sets gefunden,
				// stopping further matches, and leaves the value undecided.
				for(int i=0; i<bezugsschienenbereiche.Length; i++)
				{
					if(gefunden <=0)
					{
						double toleranzvon=0;
						double toleranzbis=0;
						if(i==0)
							toleranzvon = toleranz;
						if(i==bezugsschienenbereiche.Length-1)
							toleranzbis = toleranz;
						if(Station>=(bezugsschienenbereiche[i].Von_Station-toleranzvon) && Station < (bezugsschienenbereiche[i].Bis_Station+toleranzbis))
						{
							switch(bezugsschienenbereiche[i].Bezugsschiene)
							{
								case CTrasse.Direction.Right:
									backValue = CTrasse.Direction.Left;
									continue;
								case CTrasse.Direction.Left:
									backValue = CTrasse.Direction.Right;
									continue;
							}
							
							gefunden = 1;	
							backValue = CTrasse.Direction.Right_AND_Left;
						}
					}
				}

			}
			// Rebuilds stretches over the whole span of U, from its first to its last entry; with
			// the kilometration reference, these ends are moved 0.02 inward and mapped back to
			// geometric stations. Here both stretch ends are inclusive, and the first matching
			// stretch decides, again as the opposite side.
			if(backValue==CTrasse.Direction.Right_AND_Left)
			{

				double uebStart = double.NaN;
				double uebEnde = double.NaN;
				if(!BezugUEZurKilometerierung)
				{
					if(Achse.U.Count>0)
					{
						uebStart =Achse.U[0].station;
						uebEnde=Achse.U[Achse.U.Count-1].station;
					}

				}
				else
				{
					if(Kilometer.U.Count>0)
					{
						uebStart=Kilometer.U[0].station;
						uebEnde=Kilometer.U[Kilometer.U.Count-1].station;
						uebStart = CTrasse.ChanaigeStationToGeomStation(Achse, Kilometer, uebStart+0.02, 0.0, Mode);
						uebEnde = CTrasse.ChanaigeStationToGeomStation(Achse, Kilometer, uebEnde-0.02, 0.0, Mode);
					}

				}

				Bezugsschienenbereiche[] test;
				test = Get_Bezugsschiene_aus_UE(uebStart, uebEnde);
				for(int i=0; i<test.Length; i++)
				{
					if(Station >= test[i].Von_Station && Station <= test[i].Bis_Station)
					{
						switch(test[i].Bezugsschiene)
						{
							case CTrasse.Direction.Right:
								backValue = CTrasse.Direction.Left;
								break;
							case CTrasse.Direction.Left:
								backValue = CTrasse.Direction.Right;
								break;
							default:
								backValue = CTrasse.Direction.Right_AND_Left;
								break;
						}
						break;
					}
				}
			}

			// if no relation rail could be ascertained test the neighbouring relation rails

			if(backValue==CTrasse.Direction.Right_AND_Left)
			{
				// zaehler becomes the index of the first stretch containing the station, or the
				// table length if none does.
				int zaehler=0;

				for(zaehler=0; zaehler<bezugsschienenbereiche.Length; zaehler++) // correct relation rail layheight here
				{
					if(Station >= bezugsschienenbereiche[zaehler].Von_Station && Station <= bezugsschienenbereiche[zaehler].Bis_Station)
						break;
				}
				if(backValue==CTrasse.Direction.Right_AND_Left)
				{
					// Searches backwards from the stretch before it for the nearest decided
					// stretch and returns the opposite side.
					for(int i=zaehler-1; i>=0; i--)
					{
						if(bezugsschienenbereiche[i].Bezugsschiene!=CTrasse.Direction.Right_AND_Left)
						{
							backValue=bezugsschienenbereiche[i].Bezugsschiene;
							if(backValue==CTrasse.Direction.Right)
							{
								backValue=CTrasse.Direction.Left;
								break;
							}
							else if(backValue == CTrasse.Direction.Left)
							{
								backValue=CTrasse.Direction.Right;
								break;
							}
							else
								break;
						}
					}
				}
				if(backValue==CTrasse.Direction.Right_AND_Left)
				{
					// If nothing before it decides, searches from the last stretch back down to
					// zaehler.
					for(int i=bezugsschienenbereiche.Length-1; i>=zaehler; i--)
					{
						if(bezugsschienenbereiche[i].Bezugsschiene!=CTrasse.Direction.Right_AND_Left)
						{
							backValue=bezugsschienenbereiche[i].Bezugsschiene;
							if(backValue==CTrasse.Direction.Right)
							{
								backValue=CTrasse.Direction.Left;
								break;
							}
							else if(backValue == CTrasse.Direction.Left)
							{
								backValue=CTrasse.Direction.Right;	
								break;
							}
							else
								break;
						}
					}
				}
			}
			// As a result, this method returns only Left or Right; a still-undecided result throws
			// 3002.
			if(backValue==CTrasse.Direction.Right_AND_Left)
				throw new CylenixException("3002","Elevation relation rail could not be ascertained!");

			return backValue;
		}

	}
}
