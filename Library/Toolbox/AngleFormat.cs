/*
 * Declares the angle units and decimal separators that the conversion helpers switch on.
 */
namespace Toolbox
{
	public enum AngleFormat{rad = 0, gon = 1, deg = 2}
	public enum DecSep   {komma = 44, punkt = 46}

	public class PlaceholderType
	{
		public PlaceholderType()
		{
		}
	}
}
