/*
 * Copies alignment data from one DataFactory into a target DataFactory. Each kind of element is
 * looked up by a hash of its content, so data already present in the target is reused instead of
 * duplicated. The constructor fills one hash dictionary per kind from the elements already in the
 * target. Each single-element import checks its dictionary and returns the existing element unless
 * force is set. Otherwise it creates a copy with a unique name, records the source-to-copy pair in
 * a tuple list and copies the child elements. Alignments are built last, and they take their
 * referenced axis, cant, lists and so on from those tuple lists.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Common.Misc;

namespace AlneLor.Data.Common.Import
{
	public class ImportAlignmentDataFactory
	{
		#region Felder
		/// <summary>
		/// The target of every import. All copies are created in its GeoData, and it is also what
		/// AlignmentName checks against when it makes names unique.
		/// </summary>
		protected DataFactory m_ToDataFactory;

		//
		//BralaTia.TupelList<> zum Zuordnen von Originaldaten und Kopie von einer zur anderen Datafactory 
		//
		private BralaTia.TupelList<Axis> m_AxisTupelList;
		private BralaTia.TupelList<VerticalAlignment> m_VertAligTupelList;
		private BralaTia.TupelList<Cant> m_CantTupelList;
		private BralaTia.TupelList<RefPointList> m_RefPointTupelList;
		private BralaTia.TupelList<MainPointList> m_MainPointTupelList;
		private BralaTia.TupelList<Precamber> m_PrecamberTupelList;
		private BralaTia.TupelList<SpeedList> m_SpeedTupelList;
		private BralaTia.TupelList<GaugeExt> m_GaugeExtTupelList;
		
		//
		//Dictionarys zum Überprüfen, ob das Element schon in der Ziel-Datafactory vorhanden ist. (Hash -> Ziel-Element)
		//
		private Dictionary<string, Axis> m_AxisList = new Dictionary<string, Axis>();
		private Dictionary<string, VerticalAlignment> m_VertAligList = new Dictionary<string, VerticalAlignment>();
		private Dictionary<string, Cant> m_CantList = new Dictionary<string, Cant>();
		private Dictionary<string, GaugeExt> m_GaugeExtList = new Dictionary<string, GaugeExt>();
		private Dictionary<string, Precamber> m_PrecamberList = new Dictionary<string, Precamber>();
		private Dictionary<string, SpeedList> m_SpeedList = new Dictionary<string, SpeedList>();
		/// <summary>
		/// The dictionaries hold the first target element seen for each hash, plus every copy whose
		/// hash was new. Main point lists and height-position reference lists have no dictionary
		/// and are never deduplicated.
		/// </summary>
		protected Dictionary<string, RefPointList> m_DfRefPointList = new Dictionary<string, RefPointList>();

		/// <summary>
		/// Mit bzw. ohne Splines importieren
		/// </summary>
		protected bool _ImportWithTracks = true;

		#endregion
		/// <summary>
		/// The tuple lists start empty and the dictionaries are filled only here. Elements added to
		/// the target later by other code are therefore not known to this instance, except copies
		/// this instance makes itself.
		/// </summary>
		public ImportAlignmentDataFactory(DataFactory toDf)
		{
			m_ToDataFactory = toDf;
			m_AxisTupelList = new BralaTia.TupelList<Axis>();
			m_VertAligTupelList = new BralaTia.TupelList<VerticalAlignment>();
			m_CantTupelList = new BralaTia.TupelList<Cant>();
			m_RefPointTupelList = new BralaTia.TupelList<RefPointList>();
			m_MainPointTupelList = new BralaTia.TupelList<MainPointList>();
			m_PrecamberTupelList = new BralaTia.TupelList<Precamber>();
			m_SpeedTupelList = new BralaTia.TupelList<SpeedList>();
			m_GaugeExtTupelList = new BralaTia.TupelList<GaugeExt>();

			/* dictionarys mit den vorhandenen Elementen füllen */
			FillAxisList();
			FillCantList();
			FillGaugeExtList();
			FillVertAligList();
			FillPrecamberList();
			FillSpeedList();
			FillRefPointList();

		}
		#region Import
		/// <summary>
		/// Cants are imported first so that ImportAxis finds the axis's cant in the cant tuple
		/// list. All referenced kinds come before ImportAlignments, so most of its lookups hit a
		/// tuple list. Only the axis, vertical-alignment and cant mappings are cleared. The other
		/// tuple lists keep their pairs from earlier calls on this instance.
		/// </summary>
		public bool ImportAll(DataFactory fromDataFactory, bool force)
		{
			bool ok = true;

			m_AxisTupelList.Clear();
			m_VertAligTupelList.Clear();
			m_CantTupelList.Clear();
			{
				// All target creations of the whole run happen inside this GroupUpdate. Its
				// Dispose runs when the block ends, also when an exception leaves it.
				using (var df = new GroupUpdate(m_ToDataFactory))
				{
					// ImportCant always returns true. In the code shown, ok becomes false only
					// through ImportAlignments.
					ok = ImportCant ( fromDataFactory, force);
					ImportAxis(fromDataFactory, force);
					// An axis or vertical alignment with HasParent takes the copy of its parent,
					// importing the parent first when it is not mapped yet.
					ImportVerticalAligments(fromDataFactory, force);
					ImportRefPoints(fromDataFactory, force);
					// Main point lists take no force flag, so each one is copied into the target
					// on every call.
					ImportMainpoints(fromDataFactory);
					ImportGaugeExt(fromDataFactory, force);
					ImportPrecamber(fromDataFactory, force);
					ImportSpeedList(fromDataFactory, force);
					if (ok)
					{
						ok = ImportAlignments(fromDataFactory);
					}
					else
					{
						ok = false;
					}

				}
			}
			return ok;
		}

		/// <summary>
		/// Delegates to the list overload with the source GeoData's axes.
		/// </summary>
		public void ImportAxis(DataFactory fromDataFactory, bool force)
		{
			GeoData geoData = fromDataFactory.GeoData;
			ImportAxis(geoData.Axis, force);
		}

		/// <summary>
		/// Imports each axis in turn. The result is true whatever the single imports return.
		/// </summary>
		public bool ImportAxis(List<Axis> axis, bool force)
		{
			bool ok = true;
			GeoData toGeoData = m_ToDataFactory.GeoData;
			foreach (Axis a in axis)
			{
				ImportAxis(a, force);
			}

			return ok;
		}
		/// <summary>
		/// Returns the reused or newly copied axis, or null for a null input. For example, if the
		/// target already holds axis T with hash H and the source axis S also hashes to H: with
		/// force false the result is T, and nothing is created or mapped. With force true a new
		/// copy T2 is created, S maps to T2, the dictionary keeps H to T, and T2 is returned.
		/// </summary>
		public Axis ImportAxis(Axis fromAxis, bool force)
		{
			Axis ret = null;

			// The loop body returns on every path, so it runs at most once and works as a null
			// guard.
			while (fromAxis != null)
			{
				Axis ret2 = null;
				Axis tmp;

				string hash = GetAxisHash(fromAxis);

				if (m_AxisList.ContainsKey(hash))
				{
					ret2 = m_AxisList[hash];
				}

				// This is the reuse case. No copy is made and no tuple-list pair is added. Later
				// lookups of this source axis therefore fall back to ImportAxis, which finds the
				// same existing axis again by hash.
				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}
				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateAxis();

				if (fromAxis.HasParent)
				{
					// The parent is imported with force false, so a parent equal to one already in
					// the target is reused, not copied.
					Axis aAxis = m_AxisTupelList.Find(fromAxis.Parent) ?? ImportAxis(fromAxis.Parent, false);
					if (aAxis != null)
					{
						// The copy is tied to the parent's counterpart in the target, never to the
						// source parent.
						tmp.Init(AlignmentName.GetUniqueAxisName(fromAxis.Name, m_ToDataFactory, false), aAxis);
					}
				}
				else
				{
					tmp.Init(AlignmentName.GetUniqueAxisName(fromAxis.Name, m_ToDataFactory, false));
				}
				//"Restliche" Attribute der Cant setzen

				Cant tmpCant = fromAxis.Cant;
				if (tmpCant != null)
				{
					// The axis gets the cant copy made in this run, or the identical cant that
					// already existed in the target and was reused.
					Cant aCant = m_CantTupelList.Find(tmpCant) ?? ImportCant(tmpCant, false);
					tmp.Cant = aCant;
				}
				// The pair is recorded before the elements are copied. Alignment imports later
				// resolve this source axis to the new copy through this mapping.
				m_AxisTupelList.Add(fromAxis, tmp);

				//AxisElements anhängen;
				foreach (AxisElement ae in fromAxis.Elements)
				{
					// Each source element becomes a new element attached to the copy. All of its
					// geometric values are passed through unchanged.
					toGeoData.CreateAxisElement().Init(tmp, ae.Type, ae.Chainage, ae.East, ae.North, ae.Direction, ae.Length,
						ae.Radius, ae.EndRadius, ae.DirectionShift, ae.NewChainage);
				}
				// The hash is added only when it was new. With force set and an equal element
				// already present, the key exists, and Dictionary.Add would throw on it.
				if (ret2 == null)
				{
					m_AxisList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				// The new copy is returned in both branches; ret2 is not what the caller gets.
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Passes the source cants to the list overload and returns true regardless.
		/// </summary>
		public bool ImportCant(DataFactory fromDataFactory, bool force)
		{
			bool ok = true;
			GeoData geoData = fromDataFactory.GeoData;
			ImportCant(geoData.Cants, force);
			return ok;
		}

		public bool ImportCant(List<Cant> cant, bool force)
		{
			bool ok = true;
			foreach (Cant curCant in cant)
			{
				ImportCant(curCant, force);
			}
			return ok;
		}

		/// <summary>
		/// Works like the axis import: hash lookup, reuse unless force, otherwise a uniquely named
		/// copy, a tuple-list pair, element copies and a dictionary entry for a new hash. For a
		/// null input it returns null.
		/// </summary>
		public Cant ImportCant(Cant fromCant, bool force)
		{
			Cant ret = null;
			while (fromCant != null)
			{
				Cant ret2 = null;
				Cant tmp;

				string hash = GetCantHash(fromCant);

				if (m_CantList.ContainsKey(hash))
				{
					ret2 = m_CantList[hash];
				}

				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}
				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateCant();
				tmp.Init(AlignmentName.GetUniqueCantName(fromCant.Name, m_ToDataFactory, false));
				m_CantTupelList.Add(fromCant, tmp);

				//CantElements anhängen;
				foreach (CantElement ce in fromCant.Elements)
				{
					// Offsets, cant values and the ramp type are copied per side, exactly as in
					// the source element.
					toGeoData.CreateCantElement().Init(tmp, ce.Chainage, ce.LeftOffset, ce.LeftCant,
						ce.RightOffset, ce.RightCant, ce.RampType);
				}
				if (ret2 == null)
				{
					m_CantList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Delegates the source's reference point lists to the list overload. The result is always
		/// true.
		/// </summary>
		public bool ImportRefPoints(DataFactory fromDataFactory, bool force)
		{
			bool ok = true;
			GeoData geoData = fromDataFactory.GeoData;
			GeoData toGeoData = m_ToDataFactory.GeoData;
			ImportRefPoints(geoData.RefPoints, force);
			return ok;
		}

		public bool ImportRefPoints(List<RefPointList> refpoints, bool force)
		{
			bool ok = true;
			GeoData toGeoData = m_ToDataFactory.GeoData;
			foreach (RefPointList a in refpoints)
			{
				ImportRefPoints(a, force);
			}
			return ok;
		}

		/// <summary>
		/// Same reuse rule as the other kinds, with force or an unknown hash leading to a copy. The
		/// copy is built in its own GroupUpdate, which nests inside the one from ImportAll when
		/// called from there.
		/// </summary>
		public RefPointList ImportRefPoints(RefPointList refPoint, bool force)
		{
			RefPointList ret = null;
			try
			{
				if (refPoint != null)
				{
					RefPointList ret2 = null;

					string hash = GetRefPointListHash(refPoint);

					// The dictionary for this kind is protected, so derived classes can read or
					// extend it.
					if (m_DfRefPointList.ContainsKey(hash))
					{
						ret2 = m_DfRefPointList[hash];
					}

					if (force == true || ret2 == null)
					{
						GeoData toGeoData = m_ToDataFactory.GeoData;
						using (new GroupUpdate(m_ToDataFactory))
						{
							ret = toGeoData.CreateRefPointList();
							ret.Init(AlignmentName.GetUniqueRefpointListName(refPoint.Name, m_ToDataFactory, false));
							m_RefPointTupelList.Add(refPoint, ret);
							foreach (RefPoint rl in refPoint.Elements)
							{
								// Each copied point is initialised from the source RefPoint object
								// itself rather than from single values.
								toGeoData.CreateRefPoint().Init(ret, rl);
							}
						}
						if (ret2 == null)
						{
							m_DfRefPointList.Add(hash, ret);
						}
					}
					else
					{
						ret = ret2;
					}
				}
			}
			catch { }
			// Any exception is swallowed. The method then returns ret as it stood, which is null
			// if the failure came before CreateRefPointList.
			return ret;
		}

		public bool ImportMainpoints(DataFactory fromDataFactory)
		{
			bool ok = true;
			GeoData geoData = fromDataFactory.GeoData;
			ImportMainpoints(geoData.MainPoints);
			return ok;
		}

		public bool ImportMainpoints(List<MainPointList> mainpoints)
		{
			bool ok = true;
			GeoData toGeoData = m_ToDataFactory.GeoData;
			foreach (MainPointList a in mainpoints)
			{
				ImportMainpoints(a);
			}
			return ok;
		}

		/// <summary>
		/// Always creates a new list, without a hash check or dictionary entry. Init takes the
		/// source name unchanged, while the other kinds get a name from AlignmentName. A null input
		/// returns null.
		/// </summary>
		public MainPointList ImportMainpoints(MainPointList fromMp)
		{
			MainPointList ret = null;
			while (fromMp != null)
			{
				GeoData toGeoData = m_ToDataFactory.GeoData;
				var tmp = toGeoData.CreateMainPointList();
				tmp.Init(fromMp.Name);
				m_MainPointTupelList.Add(fromMp, tmp);
				foreach (MainPoint mp in fromMp.MainPoints)
				{
					// Chainage, type, class and name of each main point are copied one by one.
					toGeoData.CreateMainPoint().Init(tmp, mp.Chainage, mp.Type, mp.Class, mp.Name);
				}
				ret = tmp;
				break;
			}
			return ret;
		}

		/// <summary>
		/// Delegates the source's vertical alignments to the list overload and returns true.
		/// </summary>
		public bool ImportVerticalAligments(DataFactory fromDataFactory, bool force)
		{
			bool ok = true;
			GeoData geoData = fromDataFactory.GeoData;
			ImportVerticalAligments(geoData.VerticalAlignments, force);
			return ok;
		}

		public bool ImportVerticalAligments(List<VerticalAlignment> vertAligs, bool force)
		{
			bool ok = true;
			foreach (VerticalAlignment a in vertAligs)
			{
				ImportVerticalAligments(a, force);
			}
			return ok;
		}

		/// <summary>
		/// Follows the axis pattern, including the parent case. The parent is resolved first
		/// through the tuple list and then through a force-false import, so an equal parent already
		/// in the target is reused.
		/// </summary>
		public VerticalAlignment ImportVerticalAligments(VerticalAlignment fromVA, bool force)
		{
			VerticalAlignment ret = null;

			while (fromVA != null)
			{
				VerticalAlignment ret2 = null;
				VerticalAlignment tmp;

				string hash = GetVerticalAlignmentHash(fromVA);

				if (m_VertAligList.ContainsKey(hash))
				{
					ret2 = m_VertAligList[hash];
				}

				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}

				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateVerticalAlignment();

				if (fromVA.HasParent)
				{
					VerticalAlignment tmpVA = m_VertAligTupelList.Find(fromVA.Parent) ?? ImportVerticalAligments(fromVA.Parent, false);
					if (tmpVA != null)
					{
						tmp.Init(AlignmentName.GetUniqueVerticalAlignmentName(fromVA.Name, m_ToDataFactory, false), tmpVA);
					}
				}
				else
				{
					tmp.Init(AlignmentName.GetUniqueVerticalAlignmentName(fromVA.Name, m_ToDataFactory, false));
				}
				m_VertAligTupelList.Add(fromVA, tmp);
				foreach (VerticalAlignmentElement vae in fromVA.Elements)
				{
					// Each element copies elevation, radius, camber, the rounding settings, and
					// slope and tangent length on both sides.
					toGeoData.CreateVerticalAlignmentElement().Init(tmp, vae.Chainage, vae.Elevation, vae.Radius, vae.Camber,
						 vae.RoundingType, vae.RoundingMethod, vae.ChainageRoundingStart, vae.SlopeLeft, vae.TangentLengthLeft,
						 vae.ChainageRoundingEnd, vae.SlopeRight, vae.TangentLengthRight);
				}
				if (ret2 == null)
				{
					m_VertAligList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Unlike the other DataFactory overloads, this returns the list overload's result, which
		/// is always true.
		/// </summary>
		public bool ImportGaugeExt(DataFactory fromDataFactory, bool force)
		{
			GeoData geoData = fromDataFactory.GeoData;
			return ImportGaugeExt(geoData.GaugeExts, force);
		}

		private bool ImportGaugeExt(List<GaugeExt> la, bool force)
		{
			bool ret = true;
			foreach (GaugeExt la1 in la)
			{
				ImportGaugeExt(la1, force);
			}
			return ret;
		}

		/// <summary>
		/// Returns a new spline track initialised from the source one, or null for a null input. No
		/// hash check or mapping is involved, so each call makes a new track.
		/// </summary>
		public SplineTrack ImportSplineTrack(SplineTrack fromSplineTrack)
		{
			SplineTrack tmp = null;
			while (fromSplineTrack != null)
			{
				tmp = m_ToDataFactory.GeoData.CreateSplineTrack();
				tmp.Init(fromSplineTrack);
				break;
			}
			return tmp;
		}

		/// <summary>
		/// Same pattern as the cant import. Each copied element carries chainage and the left and
		/// right extension values.
		/// </summary>
		public GaugeExt ImportGaugeExt(GaugeExt fromGaugeExt, bool force)
		{
			GaugeExt ret = null;

			while (fromGaugeExt != null)
			{
				GaugeExt ret2 = null;
				GaugeExt tmp;

				string hash = GetGaugeExtHash(fromGaugeExt);

				if (m_GaugeExtList.ContainsKey(hash))
				{
					ret2 = m_GaugeExtList[hash];
				}


				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}



				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateGaugeExt();

				tmp.Init(AlignmentName.GetUniqueGaugeExtName(fromGaugeExt.Name, m_ToDataFactory, false));
				m_GaugeExtTupelList.Add(fromGaugeExt, tmp);

				foreach (GaugeExtElement gee in fromGaugeExt.Elements)
				{
					toGeoData.CreateGaugeExtElement().Init(tmp, gee.Chainage, gee.LeftExtension, gee.RightExtension);
				}
				if (ret2 == null)
				{
					m_GaugeExtList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Delegates to the private list overload, which imports each precamber and returns true.
		/// </summary>
		public bool ImportPrecamber(DataFactory fromDataFactory, bool force)
		{
			GeoData geoData = fromDataFactory.GeoData;
			return ImportPrecamber(geoData.Precambers, force);
		}

		private bool ImportPrecamber(List<Precamber> la, bool force)
		{
			bool ret = true;
			foreach (Precamber la1 in la)
			{
				ImportPrecamber(la1, force);
			}
			return ret;
		}

		/// <summary>
		/// Same reuse-or-copy pattern. Elements are copied by passing each source PrecamberElement
		/// to Init.
		/// </summary>
		public Precamber ImportPrecamber(Precamber fromPrecamber, bool force)
		{
			Precamber ret = null;

			while (fromPrecamber != null)
			{
				Precamber ret2 = null;
				Precamber tmp;

				string hash = GetPrecamberHash(fromPrecamber);

				if (m_PrecamberList.ContainsKey(hash))
				{
					ret2 = m_PrecamberList[hash];
				}


				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}

				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreatePrecamber();

				tmp.Init(AlignmentName.GetUniquePrecamberName(fromPrecamber.Name, m_ToDataFactory, false));
				m_PrecamberTupelList.Add(fromPrecamber, tmp);

				foreach (PrecamberElement pe in fromPrecamber.Elements)
				{
					toGeoData.CreatePrecamberElement().Init(tmp, pe);
				}
				if (ret2 == null)
				{
					m_PrecamberList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Delegates to the private list overload, which imports each speed list and returns true.
		/// </summary>
		public bool ImportSpeedList(DataFactory fromDataFactory, bool force)
		{
			GeoData geoData = fromDataFactory.GeoData;
			return ImportSpeedList(geoData.SpeedLists, force);
		}

		private bool ImportSpeedList(List<SpeedList> la, bool force)
		{
			bool ret = true;
			foreach (SpeedList la1 in la)
			{
				ImportSpeedList(la1, force);
			}
			return ret;
		}

		/// <summary>
		/// Same pattern. The elements come from GetElements(), and each source SpeedElement is
		/// handed to Init.
		/// </summary>
		public SpeedList ImportSpeedList(SpeedList fromSpeedList, bool force)
		{
			SpeedList ret = null;

			while (fromSpeedList != null)
			{
				SpeedList ret2 = null;
				SpeedList tmp;

				string hash = GetSpeedListHash(fromSpeedList);

				if (m_SpeedList.ContainsKey(hash))
				{
					ret2 = m_SpeedList[hash];
				}


				if (force == false && ret2 != null)
				{
					ret = ret2;
					return ret;
				}



				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateSpeedList();

				tmp.Init(AlignmentName.GetUniqueSpeedListName(fromSpeedList.Name, m_ToDataFactory, false));
				m_SpeedTupelList.Add(fromSpeedList, tmp);

				foreach (SpeedElement se in fromSpeedList.GetElements())
				{
					toGeoData.CreateSpeedElement().Init(tmp, se);
				}
				if (ret2 == null)
				{
					m_SpeedList.Add(hash, tmp);
				}
				else
				{
					ret = ret2;
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// force is not read. There is no hash check, dictionary or tuple list for this kind, so
		/// every call creates a new uniquely named copy.
		/// </summary>
		public HeightPosRefList ImportHeightPosRefList(HeightPosRefList fromHeightPosRefList, bool force)
		{
			HeightPosRefList ret = null;

			while (fromHeightPosRefList != null)
			{
				HeightPosRefList tmp;

				GeoData toGeoData = m_ToDataFactory.GeoData;
				tmp = toGeoData.CreateHeightPosRefList();

				tmp.Init(AlignmentName.GetUniqueHeightPosRefListName(fromHeightPosRefList.Name, m_ToDataFactory, false));

				foreach (HeightPosRefElement hpre in fromHeightPosRefList.GetHeightPosRefElements())
				{
					toGeoData.CreateHeightPosRefElement().Init(tmp, hpre);
				}
				return tmp;
			}
			return ret;
		}

		/// <summary>
		/// Bulk path that relies on the tuple lists. A referenced element that was reused rather
		/// than copied is looked up again, which returns the existing equal element. This path does
		/// not read ImportWithTracks and does not copy AlignTrackType or the gauge, precamber,
		/// field-side and rail-height settings.
		/// </summary>
		public bool ImportAlignments(DataFactory fromDataFactory)
		{
			bool ok = true;
			GeoData fromGeoData = fromDataFactory.GeoData;
			GeoData geoData = m_ToDataFactory.GeoData;
			foreach (Alignment fromAlignment in fromGeoData.Alignments)
			{
				Alignment tmp = geoData.CreateAlignment();

				// A reference that is not yet mapped, or that was reused, is imported with force
				// false. An equal element already in the target is then returned instead of
				// copied.
				Axis tmpAxis = m_AxisTupelList.Find(fromAlignment.Axis) ?? ImportAxis(fromAlignment.Axis, false);
				Axis tmpChainAxis = m_AxisTupelList.Find(fromAlignment.Chainage) ?? ImportAxis(fromAlignment.Chainage, false);
				Cant tmpCant = m_CantTupelList.Find(fromAlignment.Cant) ?? ImportCant(fromAlignment.Cant, false);
				VerticalAlignment tmpVA = m_VertAligTupelList.Find(fromAlignment.VerticalAlignment) ?? ImportVerticalAligments(fromAlignment.VerticalAlignment, false);
				RefPointList tmpRefPoints = m_RefPointTupelList.Find(fromAlignment.RefPoints) ?? ImportRefPoints(fromAlignment.RefPoints, false);
				// Main points have no fallback import. tmpMP stays null unless ImportMainpoints
				// mapped this list earlier.
				MainPointList tmpMP = m_MainPointTupelList.Find(fromAlignment.MainPoints);
				Precamber tmpPC = m_PrecamberTupelList.Find(fromAlignment.Precamber) ?? ImportPrecamber(fromAlignment.Precamber, false);
				GaugeExt tmpGE = m_GaugeExtTupelList.Find(fromAlignment.GaugeExtension) ?? ImportGaugeExt(fromAlignment.GaugeExtension, false);
				SpeedList tmpSL = m_SpeedTupelList.Find(fromAlignment.DesignSpeedList) ?? ImportSpeedList(fromAlignment.DesignSpeedList, false);

				tmp.Init(AlignmentName.GetUniqueAlignmentName(fromAlignment.Name, m_ToDataFactory, false),
					tmpAxis, tmpChainAxis, tmpVA, tmpCant, tmpRefPoints, tmpMP, tmpPC, tmpGE, tmpSL);

				// A spline is copied only when the source alignment reports IsSplineOk.
				if (fromAlignment.IsSplineOk())
				{
					SplineTrack tmp3 = ImportSplineTrack(fromAlignment.Spline);
					tmp.Spline = tmp3;
				}
				// These flags are set after Init; the overload used here does not take them.
				tmp.CalculationPerpendicularToCantAlign = fromAlignment.CalculationPerpendicularToCantAlign;
				tmp.CalculationPerpendicularToVertAlign = fromAlignment.CalculationPerpendicularToVertAlign;
				tmp.CantAlignRefersToChainageline = fromAlignment.CantAlignRefersToChainageline;
				tmp.IndirectCalculation = fromAlignment.IndirectCalculation;
				tmp.VertAlignRefersToChainageline = fromAlignment.VertAlignRefersToChainageline;

			}
			return ok;
		}

		/// <summary>
		/// force true means each referenced element that is not yet mapped gets a new copy, even if
		/// an equal one exists in the target. Everything runs inside one GroupUpdate.
		/// </summary>
		public bool ImportAlignments(List<Alignment> alignmentList)
		{
			bool ok = true;
			using (new GroupUpdate(m_ToDataFactory))
			{
				foreach (Alignment alignment in alignmentList)
				{
					ImportAlignment(alignment, true);
				}
			}
			return ok;
		}

		/// <summary>
		/// Mapped references are used first. For the rest, the referenced element is imported with
		/// the given force. Reference points are always imported with force false, and the
		/// height-position reference list is always copied, because tmpHPRL starts as null. Null
		/// references stay null. A null alignment returns null, and the loop runs at most once.
		/// </summary>
		public Alignment ImportAlignment(Alignment alignment, bool force)
		{
			Alignment ret = null;

			while (alignment != null)
			{
				var tmp = m_ToDataFactory.GeoData.CreateAlignment();

				Axis tmpAxis = m_AxisTupelList.Find(alignment.Axis);
				Axis tmpChainAxis = m_AxisTupelList.Find(alignment.Chainage);
				Cant tmpCant = m_CantTupelList.Find(alignment.Cant);
				VerticalAlignment tmpVA = m_VertAligTupelList.Find(alignment.VerticalAlignment);
				RefPointList tmpRefPoints = m_RefPointTupelList.Find(alignment.RefPoints);
				MainPointList tmpMP = m_MainPointTupelList.Find(alignment.MainPoints);
				Precamber tmpPC = m_PrecamberTupelList.Find(alignment.Precamber);
				SpeedList tmpSL = m_SpeedTupelList.Find(alignment.DesignSpeedList);
				HeightPosRefList tmpHPRL = null;
				GaugeExt tmpGE = m_GaugeExtTupelList.Find(alignment.GaugeExtension);

				if (tmpAxis == null && alignment.Axis !=null)
				{
					tmpAxis = ImportAxis(alignment.Axis, force);
				}
				if (tmpChainAxis == null && alignment.Chainage != null)
				{
					tmpChainAxis = ImportAxis(alignment.Chainage, force);
				}
				if (tmpCant == null && alignment.Cant != null)
				{
					tmpCant = ImportCant(alignment.Cant, force);
				}
				if (tmpVA == null && alignment.VerticalAlignment != null)
				{
					tmpVA = ImportVerticalAligments(alignment.VerticalAlignment, force);
				}
				if (tmpRefPoints == null && alignment.RefPoints != null)
				{
					tmpRefPoints = ImportRefPoints(alignment.RefPoints, false);
				}
				if (tmpMP == null && alignment.MainPoints != null)
				{
					tmpMP = ImportMainpoints(alignment.MainPoints);
				}
				if (tmpPC == null && alignment.Precamber != null)
				{
					tmpPC = ImportPrecamber(alignment.Precamber, force);
				}
				if (tmpGE == null && alignment.GaugeExtension != null)
				{
					tmpGE = ImportGaugeExt(alignment.GaugeExtension, force);
				}

				if (tmpSL == null && alignment.DesignSpeedList != null)
				{
					tmpSL = ImportSpeedList(alignment.DesignSpeedList, force);
				}
				if (tmpHPRL == null && alignment.HeightPosReferenceList != null)
				{
					tmpHPRL = ImportHeightPosRefList(alignment.HeightPosReferenceList, force);
				}
				// This overload carries every flag, plus field side and rail-height offset, in one
				// call, so nothing is set afterwards except AlignTrackType and the spline.
				tmp.Init(AlignmentName.GetUniqueAlignmentName(alignment.Name, m_ToDataFactory, false),
					tmpAxis, tmpChainAxis, tmpVA, tmpCant, tmpRefPoints, tmpMP, tmpPC, tmpGE, tmpSL, tmpHPRL,
					alignment.VertAlignRefersToChainageline, alignment.CantAlignRefersToChainageline, alignment.GaugeExtRefersToChainageline,
					alignment.PrecamberRefersToChainageline, alignment.IndirectCalculation, alignment.CalculationPerpendicularToVertAlign,
					alignment.CalculationPerpendicularToCantAlign,		alignment.FieldSide, alignment.RailHeightOffset);
				tmp.AlignTrackType = alignment.AlignTrackType;
				// With ImportWithTracks false the new alignment has no spline, even when the
				// source spline is valid.
				if (this.ImportWithTracks)
				{
					if (alignment.IsSplineOk())
					{
						SplineTrack spline = ImportSplineTrack(alignment.Spline);
						tmp.Spline = spline;
					}
				}
				ret = tmp;

				break;
			}
			return ret;
		}



		#region SuchfunktionenForAlignments
		/// <summary>
		/// When the target holds several equal lists, the first one in enumeration order wins and
		/// later duplicates are skipped. The same holds for every Fill method below.
		/// </summary>
		private void FillRefPointList()
		{
			foreach (RefPointList ele in m_ToDataFactory.GeoData.RefPoints)
			{
				string hashCode = GetRefPointListHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_DfRefPointList.ContainsKey(hashCode) == false)
				{
					m_DfRefPointList.Add(hashCode, ele);
				}
			}
		}

		/// <summary>
		/// Two elements count as the same exactly when these hash strings match; the string is the
		/// hash bytes converted by ByteArrayToString.
		/// </summary>
		private string GetSpeedListHash(SpeedList a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}

		/// <summary>
		/// Runs only from the constructor, which is why the target's own axes can be reused by
		/// content.
		/// </summary>
		private void FillAxisList()
		{
			foreach (Axis ele in m_ToDataFactory.GeoData.Axis)
			{
				string hashCode = GetAxisHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_AxisList.ContainsKey(hashCode) == false)
				{
					m_AxisList.Add(hashCode, ele);
				}
			}
		}
		private void FillCantList()
		{
			foreach (Cant ele in m_ToDataFactory.GeoData.Cants)
			{
				string hashCode = GetCantHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_CantList.ContainsKey(hashCode) == false)
				{
					m_CantList.Add(hashCode, ele);
				}
			}
		}
		private void FillVertAligList()
		{
			foreach (VerticalAlignment ele in m_ToDataFactory.GeoData.VerticalAlignments)
			{
				string hashCode = GetVerticalAlignmentHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_VertAligList.ContainsKey(hashCode) == false)
				{
					m_VertAligList.Add(hashCode, ele);
				}
			}
		}
		private void FillGaugeExtList()
		{
			foreach (GaugeExt ele in m_ToDataFactory.GeoData.GaugeExts)
			{
				string hashCode = GetGaugeExtHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_GaugeExtList.ContainsKey(hashCode) == false)
				{
					m_GaugeExtList.Add(hashCode, ele);
				}
			}
		}
		private void FillPrecamberList()
		{
			foreach (Precamber ele in m_ToDataFactory.GeoData.Precambers)
			{
				string hashCode = GetPrecamberHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_PrecamberList.ContainsKey(hashCode) == false)
				{
					m_PrecamberList.Add(hashCode, ele);
				}
			}
		}

		private void FillSpeedList()
		{
			foreach (SpeedList ele in m_ToDataFactory.GeoData.SpeedLists)
			{
				string hashCode = GetSpeedListHash(ele);
				//ist der Hashwert im Dictionary, wenn nicht, dann hinzufügen
				if (m_SpeedList.ContainsKey(hashCode) == false)
				{
					m_SpeedList.Add(hashCode, ele);
				}
			}
		}

		/// <summary>
		/// All Get…Hash methods share this body. Each one is used both to fill a dictionary and to
		/// look up source elements in it, so both sides are keyed the same way.
		/// </summary>
		private string GetRefPointListHash(RefPointList a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		private string GetAxisHash(Axis a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		private string GetCantHash(Cant a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		private string GetVerticalAlignmentHash(VerticalAlignment a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		private string GetGaugeExtHash(GaugeExt a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		private string GetPrecamberHash(Precamber a)
		{
			return Helper.Hasher.ByteArrayToString(Helper.Hasher.CalcHash(a));
		}
		#endregion
		#endregion
		/// <summary>
		/// Mit bzw. ohne Splines importieren
		/// </summary>
		public bool ImportWithTracks
		{
			// Read only by ImportAlignment. The DataFactory-based ImportAlignments ignores it. The
			// default is true.
			get { return this._ImportWithTracks; }
			set { this._ImportWithTracks = value; }
		}
	}
}
