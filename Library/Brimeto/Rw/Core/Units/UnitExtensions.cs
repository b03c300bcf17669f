using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.Units
{
    /// <summary>
    /// Helper methods for converting between units.
    /// </summary>
    public static class UnitExtensions
    {
        /// <summary>
        /// Get the conversion factor for a given unit.
        /// </summary>
        /// <param name="unit">The unit to get the conversion factor for.</param>
        /// <remarks>The conversion factor is the number of the distance/angle measurement unit equal to 1 meter/radian.</remarks>
        public static double ConversionFactor(this Unit unit)
        {
            // Each factor is how many of the unit make one meter (distance) or one radian (angle),
            // so Convert divides by the source factor and multiplies by the target factor.
            switch (unit)
            {
                case Unit.Millimeter:
                    return 1000;
                case Unit.Centimeter:
                    return 100;
                case Unit.Meter:
                    return 1;
                case Unit.Kilometer:
                    return 0.001;
                case Unit.Foot:
                    return 3.280839895013123;
                case Unit.Inch:
                    return 39.37007874015748;
                case Unit.Yard:
                    return 1.0936132983377078;
                case Unit.Mile:
                    return 0.0006213711922373339;
                case Unit.UsSurveyFoot:
                    // A US survey foot is 1200/3937 m, so one meter is 3937/1200 = 3.28083333...
                    // survey feet, slightly fewer than the 3.28083989... international feet.
                    return 3.2808333333333333;
                case Unit.UsSurveyInch:
                    return 39.37;
                case Unit.UsSurveyYard:
                    return 1.093611111111111;
                case Unit.UsSurveyMile:
                    return 0.0006213699494949494;
                case Unit.Rad:
                    return 1;
                case Unit.Degree:
                    // 180/pi degrees per radian; likewise 200/pi gons per radian.
                    return 57.29577951308232;
                case Unit.Gon:
                    return 63.66197723675813;
                default:
                    throw new NotSupportedException("Unknown or unsupported measurement unit " + unit + ".");
            }
        }

        /// <summary>
        /// Convert a value from one unit to another.
        /// </summary>
        /// <param name="value">The value expressed in units of <paramref name="valueUnit"/> to convert to <paramref name="targetUnit"/>.</param>
        /// <param name="valueUnit">The unit of <paramref name="value"/>.</param>
        /// <param name="targetUnit">The target unit to convert the value to.</param>
        public static double Convert(this double value, Unit valueUnit, Unit targetUnit)
        {
            // Units are grouped only by IsAngle, so any two distance units convert freely,
            // including metric to US survey units.
            if (valueUnit.IsAngle() != targetUnit.IsAngle())
            {
                throw new ArgumentException($"Cannot convert between distance and angle unit types: {valueUnit} is part of {(valueUnit.IsAngle() ? "an angle" : "a distance")} unit system, but {targetUnit} is part of {(targetUnit.IsAngle() ? "an angle" : "a distance")} unit system.");
            }

            // adjust the value to the others unit by using the conversion factor based on the common denominator of meter/radian
            return value / valueUnit.ConversionFactor() * targetUnit.ConversionFactor();
        }

        /// <summary>
        /// Get the default unit symbol for a given unit.
        /// </summary>
        /// <param name="unit">The measuring unit to get the symbol for.</param>
        public static string Symbol(this Unit unit)
        {
            switch (unit)
            {
                // The inch, yard and mile symbols are shared by the international and survey
                // variants, so a symbol alone does not identify the unit; only "ft" and "ft*" are
                // distinct.
                case Unit.Millimeter:
                    return "mm";
                case Unit.Centimeter:
                    return "cm";
                case Unit.Meter:
                    return "m";
                case Unit.Kilometer:
                    return "km";
                case Unit.Foot:
                    return "ft";
                case Unit.UsSurveyFoot:
                    return "ft*";
                case Unit.Inch:
                case Unit.UsSurveyInch:
                    return "in";
                case Unit.Yard:
                case Unit.UsSurveyYard:
                    return "yd";
                case Unit.Mile:
                case Unit.UsSurveyMile:
                    return "mi";
                case Unit.Rad:
                    return "rad";
                case Unit.Degree:
                    return "deg";
                case Unit.Gon:
                    return "gon";
                default:
                    throw new NotSupportedException("Unknown or unsupported measurement unit " + unit + ".");
            }
        }

        /// <summary>
        /// Test if a measurement unit is an angle unit.
        /// </summary>
        /// <param name="unit">The unit to test for the unit type.</param>
        public static bool IsAngle(this Unit unit)
        {
            return unit == Unit.Rad || unit == Unit.Degree || unit == Unit.Gon;
        }

        /// <summary>
        /// Test if a measurement unit is a distance unit.
        /// </summary>
        /// <param name="unit">The unit to test for the unit type.</param>
        public static bool IsDistance(this Unit unit)
        {
            return !unit.IsAngle();
        }

        /// <summary>
        /// Get the distance unit system that this measurement unit belongs to.
        /// </summary>
        /// <param name="unit">The unit to test for being part of a distance unit system.</param>
        public static DistanceUnitSystem GetDistanceSystem(this Unit unit)
        {
            // Any unit not listed here, angle units included, is reported as Metric.
            switch (unit)
            {
                case Unit.Foot:
                case Unit.Inch:
                case Unit.Yard:
                case Unit.Mile:
                    return DistanceUnitSystem.InternationalFeet;
                case Unit.UsSurveyFoot:
                case Unit.UsSurveyInch:
                case Unit.UsSurveyYard:
                case Unit.UsSurveyMile:
                    return DistanceUnitSystem.UsSurveyFeet;
                default:
                    return DistanceUnitSystem.Metric;
            }
        }

        /// <summary>
        /// Get the measurement units contained in a distance unit system.
        /// </summary>
        /// <param name="system">The distance unit system to get the units for.</param>
        public static IEnumerable<Unit> DistanceUnits(this DistanceUnitSystem system)
        {
            switch (system)
            {
                case DistanceUnitSystem.Metric:
                    return new[] { Unit.Millimeter, Unit.Centimeter, Unit.Meter, Unit.Kilometer };
                case DistanceUnitSystem.InternationalFeet:
                    return new[] { Unit.Foot, Unit.Inch, Unit.Yard, Unit.Mile };
                case DistanceUnitSystem.UsSurveyFeet:
                    return new[] { Unit.UsSurveyFoot, Unit.UsSurveyInch, Unit.UsSurveyYard, Unit.UsSurveyMile };
                default:
                    // Thrown for enum values outside the three defined systems.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Get the available angle units.
        /// </summary>
        public static Unit[] Angles => new[] { Unit.Rad, Unit.Degree, Unit.Gon };

        /// <summary>
        /// Parse a unit symbol using the default symbols.
        /// </summary>
        /// <param name="system">The distance unit system to parse the unit symbol using.</param>
        /// <param name="unitSymbol">The unit symbol to parse.</param>
        public static Unit ParseSymbol(this DistanceUnitSystem system, string unitSymbol)
        {
            // Only units of the given system are matched, so "in" parses to Inch under
            // InternationalFeet and to UsSurveyInch under UsSurveyFeet, while "mm" fails in both.
            foreach (var unit in system.DistanceUnits())
            {
                // Matching is ordinal and case-sensitive; a null symbol matches nothing and ends
                // in the exception below.
                if (string.Equals(unit.Symbol(), unitSymbol)) return unit;
            }
            // Reached for "ft" only in the US survey system, whose own symbol is "ft*", so plain
            // "ft" is accepted there as the survey foot too.
            if (string.Equals(unitSymbol, "ft"))
            {
                if (system == DistanceUnitSystem.InternationalFeet) return Unit.Foot;
                if (system == DistanceUnitSystem.UsSurveyFeet) return Unit.UsSurveyFoot;
            }
            
            throw new ArgumentException("Unknown unit symbol " + unitSymbol + " for distance unit system " + system);
        }

        /// <summary>
        /// Parse an angle unit symbol using the default symbols.
        /// </summary>
        /// <param name="unitSymbol">The unit symbol to parse.</param>
        public static Unit ParseAngleSymbol(string unitSymbol)
        {
            // Angle symbols are the same in every system, so no system argument is needed.
            foreach (var unit in Angles)
            {
                if (string.Equals(unit.Symbol(), unitSymbol)) return unit;
            }
            throw new ArgumentException("Unknown unit symbol " + unitSymbol + " for angle units");
        }
    }
}
