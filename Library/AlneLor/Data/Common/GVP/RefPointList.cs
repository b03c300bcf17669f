using System.Collections.Generic;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// den RefPoint- Lists die Minimal-Berührungspunkte von Seiten des verlegten Gleises richtig zugeordenet werden, geschieht innerhalb von CYLENIX
	/// anhand des Refpoint- Namens (also den Namen, die mi 2 Zeichen beginnen).
	/// Da es mehrere Möglichkeiten der Benennung der Punkte gibt (extremfall=die Datei ist gar nicht nach der REFZEILE benannt, 
	/// sondern es muss der Name aus dem LayoutPlan verwendet werden), ist es eigentlich unumgänglich, sich die RefPoint- List extra
	/// zu holen und zu interpretieren.
	/// </summary>
	public abstract class RefPointList
	{
		protected string m_Name;

		/// <summary>
		/// sofortiger Authentizitäs- Check
		/// bzw setzt den Namen der RefPoint- List
		/// </summary>
		public abstract string Name{ get; set;}

		/// <summary>
		/// Liefert alle Refpoints in dieser Liste
		/// diese Methode liest in der Datenbank bei jedem Aufruf die ReferenzPunkte neu, sollte es daher nicht
		/// verwendet werden.
		/// </summary>
		public abstract List<RefPoint> Elements{ get;}


		/// <summary>
		/// löscht alle Refpoints dieser Liste
		/// </summary>
		public abstract void ClearElements();


		/// <summary>
		/// wird von der Factory benutzt; legt ein neues Objekt an
		/// </summary>
		/// <param name="name"></param>
		public abstract void Init( string name);


		/// <summary>
		/// löscht die RefPointList und alle zugehörigen ReferenzPunkte
		/// </summary>
		public abstract void Delete();
	}
}
