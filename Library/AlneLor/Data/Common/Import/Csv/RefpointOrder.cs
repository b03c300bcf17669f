namespace AlneLor.Data.Common.Import.Csv
{
	/// <summary>
	/// Legt fest, welches Token welche Information (bzw auch gar keine) enthält.
	/// </summary>
	public class RefpointOrder
	{
		/// <summary>
		/// Each position is a zero-based token index; -1 or an index at or beyond the token count
		/// means the value is not read and keeps its default.
		/// </summary>
		private int _chainagePos;          // chainage	
		private int _codePos;              // Code
		private int _eastPos;              // x coordinate
		private int _northPos;             // y coordinate
		private int _elevationPos;         // z-coordinate
		private int _namePos;              // name

		/// <summary>
		/// Konstruktor - setzt alle Positionen auf -1 (nicht eingelesen).
		/// </summary>
		public RefpointOrder() : this( -1,-1, -1, -1, -1, -1)
		{}

		/// <summary>
		/// Konstruktor - speichert die übergebenen Werte
		/// </summary>
		/// <param name="namePos"></param>
		/// <param name="chainagePos"></param>
		/// <param name="codePos"></param>
		/// <param name="eastPos"></param>
		/// <param name="northPos"></param>
		/// <param name="elevPos"></param>
		public RefpointOrder( int namePos, int chainagePos, int codePos, int eastPos, int northPos, int elevPos)
		{
			// the positional information in the stringtokenizer
			NamePosition		= namePos;					// name position (name of refpoit)			
			ChainagePosition	= chainagePos;				//  chainage position	
			// The code is passed to RefPoint.Init as the second name after whitespace validation.
			CodePosition		= codePos;					// code position; the code can be used to identify special refpoints, such as alignment ties ins because these are required by generation of the mos- file 
			EastPosition		= eastPos;					// x-coordinate position
			NorthPosition		= northPos;					// y- coordinate position
			ElevationPosition	= elevPos;					// z-coordinate position
		}
		/// <summary>
		/// Stelle im Token, die Chainage beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int ChainagePosition
		{
			get { return _chainagePos;}
			set { _chainagePos = value;}
		}

		/// <summary>
		/// Stelle im Token, die Code beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int CodePosition
		{
			get { return _codePos;}
			set { _codePos = value;}
		}

		/// <summary>
		/// Stelle im Token, die X beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int EastPosition
		{
			get { return _eastPos;}
			set { _eastPos = value;}
		}

		/// <summary>
		/// Stelle im Token, die Y beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int NorthPosition
		{
			get { return _northPos;}
			set { _northPos = value;}
		}

		/// <summary>
		/// Stelle im Token, die Elevation beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int ElevationPosition
		{
			get { return _elevationPos;}
			set { _elevationPos = value;}
		}

		/// <summary>
		/// Stelle im Token, die Nammen der RefPoint beinhaltet , wird nicht eingelesen -1
		/// </summary>
		public int NamePosition
		{
			get { return _namePos;}
			set { _namePos = value;}
		}
	}
}
