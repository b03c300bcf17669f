namespace Veldemex.Units
{
	/// <summary>
	/// Enumerator for distance unit system
	/// </summary>
	public enum DistEnum
	{
		/// <summary>
		/// Represents value in metric- International System of Units (also known as SI-system)
		/// </summary>
		METRIC,
		/// <summary>
		/// Represents value in Feets- Yard, inch, mile.
		/// </summary>
		FEET,
		/// <summary>
		/// Represents value in US Feets- Yard, inch, mile.
		/// </summary>
		US_FEET,
		Meter = METRIC,
		Feet = FEET,
		SurveyFeet = US_FEET
	}

	/// <summary>
	/// Enumrator for angle unit system        
	/// </summary>
	public enum AngleEnum
	{
		/// <summary>
		/// Represents value in degrees (dec)
		/// </summary>
		DEG,
		/// <summary>
		/// Represents value in degrees minutes seconds (dms)
		/// </summary>
		DMS,

		/// <summary>
		/// Represents value in gon
		/// </summary>
		GON,
		Degree = DEG,
		Gon = GON
	}


}
