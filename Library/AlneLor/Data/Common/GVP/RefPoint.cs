using AlneLor.Undo;

namespace AlneLor.Data.Common.GVP
{
	/// <summary>
	/// Die Refpoints beschreiben den Istzustand und liefern Anhaltspunkte für die Positionen der Schienen durch Abstände von der Achse zum Gleismittelpunkt, 
	/// als auch Höhenunterschiede zu evtl. Höhenachsen. Inm Gegensatz zu anderen Programmen rechnet NASS mit Anzeige des Istzustandes.
	/// Beim Export per mos- File werden alle Positionen von der Achse beschrieben.
	/// </summary>
	public abstract class RefPoint
	{
		protected double m_ChainageLeft;               // chainage
		protected double m_ChainageRight;              // chainage
		protected double m_DeltaElevationLeft;         // height difference
		protected double m_DeltaElevationRight;        // height difference
		protected double m_DeltaLateralLeft;           // lateral difference
		protected double m_DeltaLateralRight;          // lateral difference
		protected double m_DeltaLateralPoleLeft;       // lateral difference for cross beam pole second point
		/// <summary>
		/// Names must keep the same length as the refpoint names in the CYLENIX file.
		/// </summary>
		protected string m_NameLeft;                   // name
		protected string m_NameRight;                  // name

		/// <summary>
		/// Chainage des Refpunktes
		/// </summary>
		public abstract double ChainageLeft{ get; set;}

		/// <summary>
		/// Chainage des Refpunktes
		/// </summary>
		public abstract double ChainageRight{ get; set;}

		/// <summary>
		/// Die Difference ist nur die Differenz (d.h. keine Koordinaten), er also kann positiv und negativ sein.
		/// </summary>
		public abstract double DeltaElevationLeft{ get; set;}

		/// <summary>
		/// Die Difference ist nur die Differenz (d.h. keine Koordinaten), er also kann positiv und negativ sein.
		/// </summary>
		public abstract double DeltaElevationRight{ get; set;}

		/// <summary>
		/// Die Difference ist nur die Differenz (d.h. keine Koordinaten), er also kann positiv und negativ sein.
		/// </summary>
		public abstract double DeltaLateralLeft{ get; set;}

		/// <summary>
		/// Die Difference ist nur die Differenz (d.h. keine Koordinaten), er also kann positiv und negativ sein.
		/// </summary>
		public abstract double DeltaLateralRight{ get; set;}

		/// <summary>
		/// Die Difference ist nur die Differenz (d.h. keine Koordinaten), er also kann positiv und negativ sein.
		/// </summary>
		public abstract double DeltaLateralPoleLeft{ get; set;}

		/// <summary>
		/// Name des Refpunktes.
		/// Diese Eigenschaft muss mit der Länge der Bezeichnung, die in der CYLENIX Datei bei den Refpunkten steht
		/// korrespondieren
		/// </summary>
		public abstract string NameLeft{ get; set;}


		/// <summary>
		/// Name des refpunktes.
		/// Diese Eigenschaft muss mit der Länge der Bezeichnung, die in der CYLENIX Datei bei den Refpunkten steht
		/// korrespondieren
		/// </summary>
		public abstract string NameRight{ get; set;}


		/// <summary>
		/// muss von der Factory aufgerufen werden; legt das OBjekt an
		/// </summary>
		/// <param name="nameLeft"></param>
		/// <param name="chainageLeft"></param>
		/// <param name="deltaLateralLeft"></param>
		/// <param name="deltaElevationLeft"></param>
		/// <param name="nameRight"></param>
		/// <param name="chainageRight"></param>
		/// <param name="deltaLateralRight"></param>
		/// <param name="deltaElevationRight"></param>
		/// <param name="deltaLateralPoleLeft"></param>
		public abstract void Init(
			RefPointList refPoint, 
			string nameLeft, double chainageLeft, double deltaLateralLeft, double deltaElevationLeft, 
			string nameRight, double chainageRight, double deltaLateralRight, double deltaElevationRight,
			double deltaLateralPoleLeft);
		

		/// <summary>
		/// löscht das Objekt in der Datenbank
		/// </summary>
		public abstract void Delete();


		/// <summary>
		/// Undo- Container
		/// </summary>
		public abstract IUndoContainer UndoContainer{ get;}


		/// <summary>
		/// kopiert, unterschied zu MOS: in MOS ist die häufigste Möglichkeit, dass in der Datei nur die Abstände angegeben sind, für die Position
		/// ist der Koordinaten in die Datei zu schreiben. Hier aber liegt eine refpoint- Liste aller Positionen vor und daher können auch die Koordinaten entsprechend
		/// ausgegeben werden
		/// </summary>
		public void Init( RefPointList refPointList, RefPoint element)
		{
			// The argument order in the abstract Init differs from the field order: name,
			// chainage, lateral, then elevation for each side.
			Init( refPointList, element.NameLeft, element.ChainageLeft, element.DeltaLateralLeft, element.DeltaElevationLeft, 
				element.NameRight, element.ChainageRight, element.DeltaLateralRight, element.DeltaElevationRight, element.DeltaLateralPoleLeft);
		}
	}
}
