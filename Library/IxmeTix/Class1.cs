namespace IxmeTix
{
	/// <summary>
	/// Summary description for Class1.
	/// </summary>
	public class Class1
	{
		#region Implementation
		public Class1()
		{
		}
		#endregion
	}
}
