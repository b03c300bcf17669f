using System.Collections.Generic;

using AlneLor.Undo;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// Base of the horizontal axes; implementations keep their elements in the database.
	/// </summary>
	public abstract class Axis
	{
		protected string m_Name;
		protected bool m_Checked;

		/// <summary>
		/// Name der Achse, max. Länge 1 Zeichen von "A" bis "Z"
		/// </summary>
		public abstract string Name{ get; set;}

		/// <summary>
		/// Achsen werden in Echtzeit auf Plausibilität überprüft.
		/// </summary>
		public abstract bool CheckedOk{ get; set;}

		/// <summary>
		/// Liefert alle AxisElements der Achse. Achtung: 
		/// diese Methode liest bei jedem Aufruf die Axiselemente der Achse neu aus der Datenbank.
		/// Will man die Datenbank nicht belasten, holt man sich die Liste am besten nur einmal und arbeitet mit dieser weiter.
		/// </summary>
		/// <returns></returns>
		public abstract List<AxisElement> Elements{ get;}

		/// <summary>
		/// wird von der Factory benutzt
		/// </summary>
		/// <param name="name"></param>
		public abstract void Init( string name);
		

		/// <summary>
		/// wird von der Factroy benutzt
		/// </summary>
		/// <param name="name"></param>
		/// <param name="ok"></param>
		public abstract void Init( string name, bool ok);
		

		/// <summary>
		/// löscht einschließlich der zugehörigen Achslemente
		/// </summary>
		public abstract void Delete();
	}
}
