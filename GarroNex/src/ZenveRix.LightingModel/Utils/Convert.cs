/*
 * Converts lengths and areas from Revit internal units (feet, square feet) to millimeters, meters
 * and square meters; one internal foot gives 304.8 mm.
 */
using System;
using Autodesk.Revit.DB;

namespace ZenveRix.Utils
{
    public class Convert
    {
        public static double Millimeters(double _Value) {
            return UnitUtils.ConvertFromInternalUnits(_Value, DisplayUnitType.DUT_MILLIMETERS);
        }

        public static double Meters(double _Value)
        {
            return UnitUtils.ConvertFromInternalUnits(_Value, DisplayUnitType.DUT_METERS);
        }

        public static double SquareMeters(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, DisplayUnitType.DUT_SQUARE_METERS);
        }

    }
}
