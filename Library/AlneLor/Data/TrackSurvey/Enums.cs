using System.Collections.Generic;

namespace AlneLor.Data.TrackSurvey
{
	/// <summary>
	/// Holds the enums and the lookups from main point type to element class and main point class.
	/// </summary>
	public class Enums
	{
		/// <summary>
		/// Members take implicit values from their position, so inserting one shifts every later
		/// value.
		/// </summary>
		public enum EEntrySource
		{
			Unknown,
			FromJob,
			Manual,
			FromTrack,
			FromRefPoint,
			Virtual,
			FromImport,
		}

		/// <summary>
		/// Same positional rule; Unknown is 0 and so is also the value of an unset field.
		/// </summary>
		public enum EOrigin
		{
			Unknown,                    // Undefiniert

			/// <summary>Eintrag stammt aus einem Stakeout-Import ohne Transformation</summary>
			Stakeout_Import,

			/// <summary>Eintrag stammt aus einem Stakeout-Import mit Transformation</summary>
			Stakeout_Trafo,

			/// <summary>Eintrag stammt aus einem Topo-Punktimport ohne Transformation</summary>
			TopoPoint_Import,

			/// <summary>Eintrag stammt aus einem Topo-Punktimport mit Transformation</summary>
			TopoPoint_Trafo,

			/// <summary>Eintrag stammt aus einem Transformiert-Amtl-Import zu einem Hauptpunkt (NE)</summary>
			MainPoint_Trafo,

			/// <summary>Eintrag stammt aus einem Transformiert-Amtl-Import zu einem Passpunkt (PP)</summary>
			RefPoint_Trafo,

			/// <summary>Eintrag wurde manuell im Report angelegt</summary>
			Manual,

			/// <summary>Eintrag stammt aus einem Topo-Import bei dem beide Seiten im Topo-Punkt-Raster liegen</summary>
			Topo_Topo,

			/// <summary>Ergebnis eines Plausi-Ansatzes</summary>
			Track_L,

			/// <summary>Ergebnis eines Plausi-Ansatzes</summary>
			Track_R,

			Track_Combined,

			Track_SingleSide_L,

			Track_SingleSide_R,

			/// <summary>Aus einem Stakeout-Punkte kombiniert mit Track (z.B. Kanten bei Weichen)</summary>
			Stakeout_Track_Combined,

			/// <summary>Aus Haupt / Topo-Punkten kombiniert (z.B. Modul-Grenzen bei Oberbau-Messung)</summary>
			MainPoint_Combined,

			/// <summary>Aus Haupt- / Topo-Punkten je zur Hälfte kombiniert (z.B. Weichenschwellenenden)</summary>
			Stakeout_MainPoint_Combined,

			/// <summary>Ergebnis einer virtuellen Auswertung, die nur von Chainage ermittelt wurde</summary>
			Virtual
		}//enum

		public enum EElementSymbol
		{
			Unknown,
			StraightLine,		/// Gerade
			CircleRight,		/// Bogen rechts
			CircleLeft,			/// Bogen links
			TransitionCurveRight, /// Übergsbogen rechts
			TransitionCurveLeft, /// Übergsbogen links
			DirectionChangeRight, /// Richtungsänderung rechts
			DirectionChangeLeft, /// Richtungsänderung links
			/// <summary>
			/// Values 8 and 9 are unused; ChainageJump and IsMainpointItself have fixed numbers
			/// that do not depend on the members before them.
			/// </summary>
			ChainageJump = 10,	/// Stationssprung
			IsMainpointItself = 99, /// Das Element _entspricht_ dem Seitenwechsel-Hauptpunkt!
		}

		public enum EReportSettings
		{
			Unknown,
			MaxRefPointDistanceLeft,
			MaxRefPointDistanceRight
		}

		public enum EScaleType
		{
			Unknown,
			Fixed,
			Free
		}

		public enum EElementType
		{
			Unknown,

			/// <summary>Level</summary>
			Level,

			/// <summary>Innenhöhe (im Gleis)</summary>
			Ramp,

			/// <summary>kreuzende Innenhöhe (unten liegender Innenrand des Gleises)</summary>
			XRamp,
		}//enum

		public enum EElementClass
		{
			Unknown,
			Horizontal,
			Vertical,
			Cant,
		}//enum

		/// <summary>
		/// Never fails: any class without an entry, including a cast integer, gives UNDEF.
		/// </summary>
		public static MainPointClass GetMainPointClass(EElementClass eElementClass)
		{
			return s_dictElementClass2MainPointClass.TryGetValue(eElementClass, out var eResult)
				? eResult
				: MainPointClass.UNDEF;
		}

		/// <summary>
		/// Unknown maps explicitly to UNDEF, which gives the same result as a missing key.
		/// </summary>
		static Dictionary<EElementClass, MainPointClass> s_dictElementClass2MainPointClass = new Dictionary<EElementClass, MainPointClass>
		{
			{EElementClass.Unknown, MainPointClass.UNDEF},
			{EElementClass.Horizontal, MainPointClass.HORIZONTAL},
			{EElementClass.Vertical, MainPointClass.VERTICAL},
			{EElementClass.Cant, MainPointClass.CANT}
		};

		/// <summary>
		/// Types not listed count as Unknown; SPLINESTART and SPLINEEND are listed as Unknown and
		/// give the same result. BasisW and Schere count as Cant, RP and KS as Horizontal.
		/// </summary>
		private static Dictionary<MainPointType, EElementClass> s_dictMainpointKind = new Dictionary<MainPointType, EElementClass>
		{
			{MainPointType.AXISSTART, EElementClass.Horizontal},
			{MainPointType.AXISEND, EElementClass.Horizontal},
			{MainPointType.CANTSTART, EElementClass.Cant},
			{MainPointType.CANTEND, EElementClass.Cant},
			{MainPointType.VASTART, EElementClass.Vertical},
			{MainPointType.VAEND, EElementClass.Vertical},
			{MainPointType.SPLINESTART, EElementClass.Unknown},
			{MainPointType.SPLINEEND, EElementClass.Unknown},
			{MainPointType.BA, EElementClass.Horizontal},
			{MainPointType.BE, EElementClass.Horizontal},
			{MainPointType.BW, EElementClass.Horizontal},
			{MainPointType.UA, EElementClass.Horizontal},
			{MainPointType.UE, EElementClass.Horizontal},
			{MainPointType.UAB, EElementClass.Horizontal},
			{MainPointType.UEB, EElementClass.Horizontal},
			{MainPointType.UAS, EElementClass.Horizontal},
			{MainPointType.UES, EElementClass.Horizontal},
			{MainPointType.UAC, EElementClass.Horizontal},
			{MainPointType.UEC, EElementClass.Horizontal},
			{MainPointType.UAss, EElementClass.Horizontal},
			{MainPointType.UEss, EElementClass.Horizontal},
			{MainPointType.UAs, EElementClass.Horizontal},
			{MainPointType.UEs, EElementClass.Horizontal},
			{MainPointType.UAwb, EElementClass.Horizontal},
			{MainPointType.UEwb, EElementClass.Horizontal},
			{MainPointType.UAbs, EElementClass.Horizontal},
			{MainPointType.UEbs, EElementClass.Horizontal},
			{MainPointType.UAcp, EElementClass.Horizontal},
			{MainPointType.UEcp, EElementClass.Horizontal},
			{MainPointType.UAwc, EElementClass.Horizontal},
			{MainPointType.UEwc, EElementClass.Horizontal},
			{MainPointType.RA, EElementClass.Cant},
			{MainPointType.RE, EElementClass.Cant},
			{MainPointType.RAB, EElementClass.Cant},
			{MainPointType.REB, EElementClass.Cant},
			{MainPointType.RAss, EElementClass.Cant},
			{MainPointType.REss, EElementClass.Cant},
			{MainPointType.RAs, EElementClass.Cant},
			{MainPointType.REs, EElementClass.Cant},
			{MainPointType.RAwb, EElementClass.Cant},
			{MainPointType.REwb, EElementClass.Cant},
			{MainPointType.RAbs, EElementClass.Cant},
			{MainPointType.REbs, EElementClass.Cant},
			{MainPointType.RAsins, EElementClass.Cant},
			{MainPointType.REsins, EElementClass.Cant},
			{MainPointType.RAcoss, EElementClass.Cant},
			{MainPointType.REcoss, EElementClass.Cant},
			{MainPointType.AA, EElementClass.Vertical},
			{MainPointType.AE, EElementClass.Vertical},
			{MainPointType.NW, EElementClass.Vertical},
			{MainPointType.NWoA, EElementClass.Vertical},
			{MainPointType.RP, EElementClass.Horizontal},
			{MainPointType.KS, EElementClass.Horizontal},
			{MainPointType.BasisW, EElementClass.Cant},
			{MainPointType.Schere, EElementClass.Cant},
		};

		/// <summary>
		/// Does not throw for an unlisted type and returns Unknown instead.
		/// </summary>
		public static EElementClass GetMainpointKind(MainPointType mpt)
		{
			if (!s_dictMainpointKind.TryGetValue(mpt, out var eResult))
				return EElementClass.Unknown;

			return eResult;
		}
	}//class
}//namespace
