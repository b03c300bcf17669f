using System.Collections.Generic;

using AlneLor.Undo;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// Beschreibung eines einzelnes Elemente einer Achse. Ein Element beginnt und endet entweder mit der Sollachslinie
	/// (Chrispunkt) oder an der Grenze zu einem Element, das mit S codiert ist und somit mit gesonderter Sollachslinie
	/// (zu finden in VEF3-Datei) endet und beginnt. Im letzteren Fall ermittelt NASS die Beginn- und Endchrainage des
	/// Nachbarelementes.
	/// Das Feld ElementType spiegelt die ursprüngliche Kodierung Elementart wieder:
	/// 0=Gerade
	/// L=links gesondert
	/// R=rechts gesondert
	/// P=polar
	/// 1,j=Bogen x. Ordnung (j=Körper dezimal 0-15, ə wird also zu 10)
	/// X=Sonderbogen.
	/// Das Feld Param beinhaltet je nach Elementtyp folgende Informationen:
	/// Elementtyp		Bedeutung der Angaben für Param
	/// G, LR, P		durchlaufende Ordinate im rechtwinkligen System;
	/// 1,j,X			Bogenlänge;
	/// S				Spur des Malpunktes;
	/// </summary>
	public abstract class AxisElement
	{ 
		protected double m_StartChainage;
		protected double m_EndChainage;
		protected double m_StartRadius;
		protected double m_EndRadius;
		protected double m_StartRampChainage;
		protected double m_EndRampChainage;
		protected double m_StartCantLeft;
		protected double m_EndCantLeft;
		protected double m_StartCantRight;
		protected double m_EndCantRight;
		/// <summary>
		/// Parameter means something different for each ElementType; see the table above.
		/// </summary>
		protected double m_Param;
		protected RampType m_RampType;
		protected AxisType m_ElemType;
		protected ErrorStatus m_Status;

		/// <summary>
		/// mit dieser Achslänge beginnt der Achsabschnitt
		/// </summary>
		public abstract double StartChainage{ get; set;}

		/// <summary>
		/// mit dieser Achslänge endet der Achsabschnitt
		/// </summary>
		public abstract double EndChainage{ get; set;}

		/// <summary>
		/// Radius am Anfang des Bogens rechtsdrehend positiv
		/// </summary>
		public abstract double StartRadius{ get; set;}

		/// <summary>
		/// analog zu StartRadius
		/// </summary>
		public abstract double EndRadius{ get; set;}

		/// <summary>
		/// Länge der Radienänderungsrampe am Anfang des Bogens (ausgehend von angrenzendem Element)
		/// </summary>
		public abstract double StartRampChainage{ get; set;}

		/// <summary>
		/// Länge der Radienänderungsrampe am Ende des Bogens (ausgehend von angrenzendem Element)
		/// </summary>
		public abstract double EndRampChainage{ get; set;}

		/// <summary>
		/// Ueberhoehung am Anfang des Bogens innen positiv (Achtung: nicht den Wert des Klothoideneindrehung verwenden)
		/// </summary>
		public abstract double StartCantLeft{ get; set;}

		/// <summary>
		/// analog zu StartCantLeft
		/// </summary>
		public abstract double EndCantLeft{ get; set;}

		/// <summary>
		/// Ueberhoehung am Anfang des Bogens innen positiv (Achtung: nicht den Wert des Klothoideneindrehung verwenden)
		/// </summary>
		public abstract double StartCantRight{ get; set;}

		/// <summary>
		/// analog zu StartCantRight
		/// </summary>
		public abstract double EndCantRight{ get; set;}

		/// <summary>
		/// Param beinhaltet je nach Elementtyp folgende Informationen:
		/// Elementtyp		Bedeutung der Angaben für Param
		/// G, LR, P		durchlaufende Ordinate im rechtwinkligen System
		/// 1,j,X			Bogenlänge
		/// S				Spur des Malpunktes
		/// </summary>
		public abstract double Parameter{ get; set;}

		/// <summary>
		/// Art der Radienänderungsrampe am Anfang des Elementes;
		/// 1 = Klothoide
		/// 4 = Keine Rampe
		/// 5 = quadratische Parabel
		/// 6 = kubische Parabel
		/// </summary>
		public abstract RampType RampType{ get; set;}


		/// <summary>
		/// Elementtyp, gleichzeitig Typ eines Axiselemeentes
		/// 0
		/// G=Gerade; P=polar:Polarelement wird in NASS gerechnet als 0
		/// L=links gesondert; R=rechts gesondert
		/// </summary>
		public abstract AxisType ElementType{ get; set;}

		/// <summary>
		/// mit dem rechten Malnagel kann dieser Parameter gesetzt werden (F7)
		/// der Wert von enum AxisElementStatus = Fehler
		/// </summary>
		public abstract ErrorStatus Status{get; set;}

		/// <summary>
		/// Position in der List, für Schreiben bei Import, nicht verwendet für die Datenbank
		/// </summary>
		public abstract int Sequence{ get; set;}


		/// <summary>
		/// wird von der Factory benutzt; löscht das selbst
		/// </summary>
		public abstract void Delete();

		/// <summary>
		/// wird von der Factory benutzt
		/// </summary>
		public abstract void Init( Axis parent, double startChainage, double endChainage, 
			double startRadius, double endRadius, double startRampChainage, double endRampChainage, 
			double startCantLeft, double endCantLeft, double startCantRight, double endCantRight, 
			double param, RampType rampType, AxisType axisType, ErrorStatus status);
		

		/// <summary>
		/// wird von der Factroy benutzt; legt das neue Axiseelement in die Datenbank;
		/// wird der Suchalgorithmus für die Elemente per Datenbank benutzt, so MUSS hier
		/// nach <I>position</I> sortiert werden.
		/// </summary>
		public abstract void Init( Axis parent, int position, double startChainage, double endChainage, 
			double startRadius, double endRadius, double startRampChainage, double endRampChainage, 
			double startCantLeft, double endCantLeft, double startCantRight, double endCantRight, 
			double param, RampType rampType, AxisType axisType, ErrorStatus status);


		/// <summary>
		/// Undo- Container
		/// </summary>
		public abstract IUndoContainer UndoContainer{ get;}


		/// <summary>
		/// kopiert im Wesentlichen die Parameter und schreibt sie in die Datenbank
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="element"></param>
		public void Init( Axis parent, AxisElement element)
		{
			// Sequence and UndoContainer are not copied; only the stored geometric and status
			// values are.
			Init( parent, element.StartChainage, element.EndChainage, element.StartRadius, element.EndRadius,
				element.StartRampChainage, element.EndRampChainage, element.StartCantLeft, element.EndCantLeft, 
				element.StartCantRight, element.EndCantRight, element.Parameter, element.RampType, 
				element.ElementType, element.Status);
		}
	}
}
