using System;
using AlneLor.Data.Common;

namespace AlneLor.Data.TrackSurvey
{
	/// <summary>
	/// Abstract survey job; derived classes supply the storage that Delete and CompactDatabase act
	/// on.
	/// </summary>
	public abstract class Job
	{
		/// <summary>Namen des Jobs</summary>
		public abstract string Name { get; set; }

		/// <summary>Zeitstempel des Jobs (Time Stamp)</summary>
		public abstract string TimeStamp { get; set; }

		/// <summary>Primär- oder Sekundäraufstellung</summary>
		public abstract int Alignment { get; set; }

		/// <summary>Version mit der der Job gespeichert wurde</summary>
		public abstract Data.TrackSurvey.FileVersion Version { get; set; }

		/// <summary>
		/// Dateiname der Achsdatei (Trassierungsdaten).
		/// </summary>
		/// <remarks>
		/// Der Dateiname ist relativ entweder zum Projekt- oder zum Anwendungsverzeichnis.
		/// </remarks>
		public abstract string TrackFile { get; set; }

		/// <summary>
		/// Sha-Hash-Wert der Plausi-/Trassierungsdatei
		/// </summary>
		public abstract string TrackHash { get; set; }

		/// <summary>RefPointList to print on demand</summary>
		public abstract RefPointList RefPoints { get; set; }

		/// <summary>Versatzkorrektur Oberkante -Gleis</summary>
		public abstract int Misc { get; set; }

		/// <summary>
		/// Read-only, unlike TrackFile and TrackHash; this class offers no way to set it.
		/// </summary>
		public abstract string TrackName { get; }

		public abstract void Init(string strName, string strTimeStamp, int iAlignment, Data.TrackSurvey.FileVersion version, TrackData trackdata, RefPointList oRefPointList);

		public abstract void Delete();

		public abstract void CompactDatabase();

		/// <summary>
		/// A value comparison kept apart from object Equals, which this class does not override.
		/// </summary>
		public abstract bool HasEqualValues(Job other);
	}//class
}//namespace
