/*
 * Maps the integers 0 to 19 to the AxisType with that numeric value, and every other integer,
 * negatives included, to AxisType.NONE.
 */
using System;
using AlneLor;

internal class StringToEnum
{
    public static AxisType ToAxisType(int type)
    {
        return type switch
               {
                   var t when t >= 0 && t <= 19 => (AxisType)Enum.ToObject(typeof(AxisType), type),
                   _ => AxisType.NONE
               };
    }
}
