using AlneLor.Undo;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// The importer creates elements with an extended Init that also takes a rounding length and
	/// rounding method, which this class does not declare.
	/// </summary>
	public abstract class VerticalAlignmentElement
	{
		/// <summary>
		/// Anfangschainage
		/// </summary>
		public abstract double Chainage{ get; set;}
		
		
		/// <summary>
		/// Der Radius der Höhenrundung.
		/// </summary>
		public abstract double Radius{ get; set;}

						
		/// <summary>
		/// Art der Rundung: NONE, HILLTOP (Kuppe), TUB (Wanne)
		/// </summary>
		public abstract VertAlignRoundingType RoundingType{ get; set;}


		/// <summary>
		/// der Gradient ist die (durch Hunder dividierte !) Prozentzahl die man im CYLENIX sieht.
		/// </summary>
		public abstract double SlopeRight{ get; set;}


		/// <summary>
		/// Tangentenlänge rechts
		/// </summary>
		public abstract double TangentLengthRight{ get; set;}


		/// <summary>
		/// Höhe
		/// </summary>
		public abstract double Elevation{ get; set;}


		/// <summary>
		/// wahlweise die Körperung
		/// </summary>
		public abstract double Camber{ get; set;}


		/// <summary>
		/// mit dem rechten Malnagel (F7) kann dieser Parameter gesetzt werden
		/// der Wert von enum AxisElementStatus = Fehler
		/// </summary>
		public abstract ErrorStatus Status{ get; set;}

		/// <summary>
		/// Position für Schreiben bei Import (sequentielle liste)
		/// </summary>
		public abstract int Sequence{ get; set;}


		/// <summary>
		/// löscht das sich selbst
		/// </summary>
		public abstract void Delete();


		/// <summary>
		/// muss von der Factory aufgerufen werden; legt das OBjket in der Datenbank ab
		/// </summary>
		/// <param name="va"></param>
		/// <param name="chainage"></param>
		/// <param name="radius"></param>
		/// <param name="roundingType"></param>
		/// <param name="slopeRight"></param>
		/// <param name="tangentLengthRight"></param>
		/// <param name="elevation"></param>
		/// <param name="camber"></param>
		/// <param name="status"></param>
		public abstract void Init( VerticalAlignment va, 
			double chainage, double radius, VertAlignRoundingType roundingType, double slopeRight, double tangentLengthRight, double elevation, double camber, ErrorStatus status);
		

		/// <summary>
		/// wird von der Factroy benutzt; legt das neue Axiseelement in die Datenbank;
		/// wird der Suchalgorithmus für die Elemente per Datenbank benutzt, so MUSS hier
		/// nach <I>position</I> sortiert werden.
		/// </summary>
		public abstract void Init( VerticalAlignment va, int position,
			double chainage, double radius, VertAlignRoundingType roundingType, double slopeRight, double tangentLengthRight, double elevation, double camber, ErrorStatus status);


		/// <summary>
		/// Undo- Container
		/// </summary>
		public abstract IUndoContainer UndoContainer{ get;}
		

		/// <summary>
		/// kopiert die Parameter des übergebenen Elementes
		/// </summary>
		/// <param name="va"></param>
		/// <param name="element"></param>
		public void Init( VerticalAlignment va, VerticalAlignmentElement element)
		{
			Init( va, element.Chainage, element.Radius, element.RoundingType, element.SlopeRight,
				element.TangentLengthRight, element.Elevation, element.Camber, element.Status);
		}
	}
}
