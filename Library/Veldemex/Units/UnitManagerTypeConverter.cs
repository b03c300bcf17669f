using System;
using System.ComponentModel;
using System.Globalization;

namespace Veldemex.Units
{
	/// <summary>
	/// Turns a UnitManager into its config string and back (ToConfigString / FromConfigString).
	/// </summary>
	public class UnitManagerTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			UnitManager unitManager = new UnitManager();
			unitManager.FromConfigString(text);
			return unitManager;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			UnitManager unitManager = value as UnitManager;
			if (destinationType == typeof(string) && unitManager != null)
				return unitManager.ToConfigString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
