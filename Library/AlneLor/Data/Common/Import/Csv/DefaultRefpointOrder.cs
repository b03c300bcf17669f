namespace AlneLor.Data.Common.Import.Csv
{
	/// <summary>
	/// Standard- Reihenfolge: Name, Ost, Nord, Höhe, Code; ohne Chainage.
	/// </summary>
	public class DefaultRefpointOrder : RefpointOrder
	{
		/// <summary>
		/// Arguments in order: name 0, no chainage, code 4, east 1, north 2, elevation 3.
		/// </summary>
		public DefaultRefpointOrder() : base( 0, -1, 4, 1, 2, 3)
		{ }
	}
}
