using System.Collections.Generic;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// The elements of a vertical alignment are stored in the database; Delete also removes the
	/// connected elements.
	/// </summary>
	public abstract class VerticalAlignment
	{
		protected bool m_CheckedOk;

		/// <summary>
		/// Achsen werden in Echtzeit auf Plausibilität überprüft.
		/// </summary>
		public abstract bool CheckedOk{ get; set;}

		/// <summary>
		/// liefert alle Elemente, einschließlich nicht validierter.
		/// diese Methode liest bei jedem Aufruf die Axiselemente der Achse neu aus der Datenbank.
		/// </summary>
		public abstract List<VerticalAlignmentElement> Elements{ get;}


		/// <summary>
		/// von der Factory aufgerufen
		/// </summary>
		public abstract void Init();


		/// <summary>
		/// löscht ggf auch die verbundenen Höhenachselemente
		/// </summary>
		public abstract void Delete();
	}
}
