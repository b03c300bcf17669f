/*
 * Converts between text and Angle values through the TypeConverter mechanism. Strings are parsed
 * by Angle.TryParse with degrees as the unit for text that carries none. Angle values are written
 * as degree text in invariant culture. Every other source or target type goes to the base
 * converter, which decides whether that conversion is supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Brimeto.Rw.Core.Units
{
    /// <summary>
    /// Converts an <see cref="Angle"/> to and from text in degrees, as "12.5deg"; text in another
    /// unit needs its symbol, or degree-minute-second form.
    /// </summary>
    public class AngleConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // Text without a unit symbol is read as degrees. Text that cannot be parsed throws
                // FormatException instead of returning null.
                if (Angle.TryParse(s, Unit.Degree, out Angle angle))
                {
                    return angle;
                }
                throw new FormatException("Not an angle: " + s);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Angle angle)
            {
                // The culture argument is ignored here, so the written text is the same for every
                // caller culture. The arguments -1 and true are passed to ToDeg unchanged.
                return angle.ToDeg(-1, true, CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
