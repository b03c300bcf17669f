using System;

using AlneLor.Undo;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// eine LayoutPlan kann ein- oder doppelrangig sein.
	/// Wird L<I>yout</I> mit bleibt einer der Parameter NULL, den Wert NULL hat oder einen
	/// nichtvorhandenen Namen hat, so wird das Objekt als einrangig angenommen.
	/// Hinter jedem Layout stehen 2 Achsen, bei einrangigen jede mit einer zugeordneten VaElemntList.
	/// </summary>
	public abstract class LayoutPlan
	{

		/// <summary>
		/// The name is the unique key of the layout and must be changed only through ChangeName.
		/// </summary>
		protected string m_Name;            // unique ID

		/// <summary>
		/// Aenderungen muessen ueber ChangeName geschehen
		/// <BR>
		/// Beginnt der Name mit 'M' == Artikel 114, Abs3, GVP-R
		/// </summary>
		public abstract string Name{ get; set;}


		/// <summary>
		/// primäre Achse
		/// kann auch Gleissymmetrielinie sein
		/// </summary>
		public abstract Axis LeftAxis{ get; set;}


		/// <summary>
		/// Wenn dieser Parameter und <I>rightAxis</I> NULL sind, so ist das Layout einrangig;
		/// gibt die Gleissymmetrielinie (Gleismitte) des Gleises an.
		/// </summary>
		public abstract Axis RightAxis{ get; set;}


		/// <summary>
		/// optional für vertikale Ausrichtung
		/// </summary>
		public abstract VerticalAlignment LeftHAlignment{ get; set;}


		/// <summary>
		/// optional für vertikale Ausrichtung
		/// </summary>
		public abstract VerticalAlignment RightHAlignment{ get; set;}


		/// <summary>
		/// die sog. Refpoints müssen für die Verlegung existieren, bei einrangigen Gleisen werden
		/// sie trotzdem benötigt
		/// </summary>
		public abstract RefPointList RefPoints{ get; set;}



		/// <summary>
		/// findet die gleichnamige Achse, die den LayoutPlan wiederspiegelt
		/// Dieses Signal wird verwendet, wenn die Achse zum Löschen angegeben wird. Das Layout wird davon
		/// ohne Nachfrage gelöscht.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="createComplete"></param>
		public abstract void Init( string name, bool createComplete);

		/// <summary>
		/// Single- Rail- Layout werden nicht in der Datenbank abgelegt. Das Signal wird von der Factory nicht geliefert.
		/// </summary>
		/// <param name="name"></param>
		public abstract void InitSingleRail( string name);

		/// <summary>
		/// Liefert <b> true </b>, wenn es sich um ein einrangiges Single- rail- Layout handelt
		/// </summary>
		public abstract bool IsSingleRail{ get;}


		/// <summary>
		/// Called by the factory, erzeugt ein neues Double- Rail- Layout
		/// </summary>
		/// <param name="name"></param>
		/// <param name="leftAxis"></param>
		/// <param name="leftVA"></param>
		/// <param name="rightAxis"></param>
		/// <param name="rightVA"></param>
		/// <param name="refPoints"></param>
		public abstract void Init( string name, Axis leftAxis, VerticalAlignment leftVA, Axis rightAxis, VerticalAlignment rightVA, RefPointList refPoints);

		/// <summary>
		/// löscht diese Objekt und die Achsen wenn es sich um ein einrangiges layout handelt
		/// </summary>
		public abstract void Delete();
	}
}
