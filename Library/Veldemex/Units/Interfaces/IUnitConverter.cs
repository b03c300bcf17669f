namespace Veldemex.Units.Interfaces
{
	/// <summary>
	/// Interface for unitconverters
	/// </summary>
	public interface IUnitConverter
	{
		/// <summary>
		/// Return the unit extension to the distance values
		/// </summary>
		string Extension
		{
			// Extension is writable, so callers can replace the unit suffix that is added to
			// formatted values when addExtension is true.
			get;
			// GetBaseValue should be the inverse of GetValueAsString, within rounding to the
			// requested decimals.
			set;
		}
		/// <summary>
		/// Gets the value as a string in specific unit
		/// </summary>
		/// <param name="basicValue">The value in the base unit</param>
		/// <returns>A value as a string in specific unit</returns>
		string GetValueAsString(double basicValue, int decimals, bool addExtension);
		/// <summary>
		/// Gets the base value from a string in specific unit
		/// </summary>
		/// <param name="value"></param>
		double GetBaseValue(string value);
	}
}
