using System;

namespace Brimeto.Rw.StationSetup
{
	/// <summary>
	/// Lets you use the System.Enum.HasFlag-method in .NET 3.5 and later.
	/// </summary>
	public static class EnumExtensions
	{
		/// <summary>
		/// Method that can be used to check for any flags in enum variable<br />
		/// If enum variable is match for any flag by value parameter, method will return true;<br />
		/// If enum variable is not match to any flag (same as enum value)<br />
		/// or enum value is not a flag itself - method will return false<br />
		/// Note: execution cost of this method is relatively high if it is executed very often.<br />
		/// Recommended use for debug purposes only.
		/// </summary>
		/// <param name="variable">A variable containing one, or more, flags in it</param>
		/// <param name="value">One flag that we want to compare</param>
		/// <returns>Returns true if variable contains flag in value</returns>
		public static bool HasFlag(this Enum variable, Enum value)
		{
			// check if from the same type.
			if (variable.GetType() != value.GetType())
				throw new ArgumentException("The checked flag is not from the same type as the checked variable.");

			// Converting to UInt64 makes the bit test work for any underlying integer type. A zero
			// value matches every variable.
			ulong num = Convert.ToUInt64(value);

			return (Convert.ToUInt64(variable) & num) == num;
		}
	}
}
