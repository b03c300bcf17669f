using AlneLor.Data.Common;

namespace AlneLor.Data.TrackSurvey
{
	/// <summary>
	/// Abstract quality report; derived classes supply the storage that Reload and Delete act on.
	/// </summary>
	public abstract class Qualityreport
	{
		public abstract string Name { get; set; }

		public abstract string Title { get; set; }


		public abstract string Project { get; set; }

		public abstract string Strecke { get; set; }

		public abstract string Abschnitt { get; set; }

		public abstract string Bezug { get; set; }

		public abstract string Grundlage { get; set; }

		public abstract string Trasse { get; set; }

		public abstract string Gradient { get; set; }

		public abstract string DateMeasurement { get; set; }

		public abstract string DateCreation { get; set; }


		/// <summary>
		/// The track that has been analyzed (the layer that is beeing examined, similar to the Ist layer)
		/// </summary>
		public abstract ReferenceTrack ReferenceTrack { get; set; }

		/// <summary>
		/// Check IsValid before comparing begin and end, since a NaN part makes every comparison
		/// operator return false.
		/// </summary>
		public abstract KmChainage ChainageBegin { get; set; }

		public abstract KmChainage ChainageEnd { get; set; }


		/// <summary>
		/// Versatzkorrektur von Oberkante -Gleis beim Neuaufmaß dieser Plausi
		/// </summary>
		public abstract int Misc { get; set; }


		public abstract void Init(string strName);

		/// <summary>
		/// Begin and end chainage each arrive as a left and a right value, as plain doubles rather
		/// than KmChainage.
		/// </summary>
		public abstract void Init(
			string strName, string strTitle,
			string strProject, string strStrecke, string strAbschnitt,
			string strBezug, string strGrundlage, string strTrasse, string strGradient,
			string strDateMeasurement, string strDateCreation,
			double dChainageBeginL, double dChainageBeginR, double dChainageEndL, double dChainageEndR
		);

		public abstract void Reload();

		/// <summary>
		/// Deletes this report through the derived class; what goes with it is up to that class.
		/// </summary>
		public abstract void Delete();

		/// <summary>Quelldatei auslesen (Horizontalachse)</summary>
		public abstract string GetTrackHash();

		/// <remarks>
		/// Ziel ist es zu erfahren, welche Quelldatei (.axe) von dieser Qualitätsanalyse verwendet wird.
		/// </remarks>
		public abstract string GetTrackName();

		/// <summary>
		/// Setzt alle Delta in den Einträgen auf ungültig
		/// </summary>
		public abstract void InvalidateDeltas();
	}//class
}//namespace
