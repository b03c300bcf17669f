/*
 * Lists the distance units (values 0 to 11) followed by the angle units Rad, Degree and Gon (12 to
 * 14); ANGLE_DEGREE aliases Degree.
 */
namespace Brimeto.Rw.Core.Units
{
    public enum Unit
    {
        Millimeter,
        Centimeter,
        Meter,
        Kilometer,
        Foot,
        Inch,
        Yard,
        Mile,
        UsSurveyFoot,
        UsSurveyInch,
        UsSurveyYard,
        UsSurveyMile,
        Rad,
        Degree,
        Gon,
        ANGLE_DEGREE = Degree
    }
}
