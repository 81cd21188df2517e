/*
 * Converts numbers between angle and length units with UnitsNet, mapping UnitType values onto two
 * ordered tables. Values below 100 index the angle table, and values from 100 up index the length
 * table after the 100 is removed. Convert checks that both types are defined and of the same kind,
 * builds a UnitsNet quantity in the source unit, and reads it back in the target unit through
 * ConvertAngle or ConvertLength. GetUnitTypes produces enum values in the same layout, so the
 * table order and the enum numbering must stay in step.
 */
namespace RENLEZA.Aoi.Units
{
    using System;
    using System.Collections.Generic;

    using UnitsNet;
    using UnitsNet.Units;

    public class UnitsHelper : IUnitsHelper
    {
        /// <summary>
        /// Length types start at 100 and angle types at 0; for example, a value of 101 maps to
        /// _lengthUnits[1], Millimeter.
        /// </summary>
        public const int UnitTypeEnumLengthBase = 100;
        public const int UnitTypeEnumAngleBase = 0;

        /// <summary>
        /// The order is the mapping: index i means UnitType 100 + i, so reordering changes which
        /// unit every stored length type stands for.
        /// </summary>
        private readonly LengthUnit[] _lengthUnits = new LengthUnit[]
        {
            LengthUnit.Micrometer,
            LengthUnit.Millimeter,
            LengthUnit.Centimeter,
            LengthUnit.Meter,
            LengthUnit.Mil,
            LengthUnit.Inch,
            LengthUnit.Foot,
            LengthUnit.Yard
        };

        /// <summary>
        /// Index i means UnitType i.
        /// </summary>
        private readonly AngleUnit[] _angleUnits = new AngleUnit[]
        {
            AngleUnit.Degree,
            AngleUnit.Radian,
            AngleUnit.Arcminute,
            AngleUnit.Arcsecond,
            AngleUnit.Revolution
        };

        public double Convert(double number, UnitType fromUnitType, UnitType toUnitType)
        {
            if (!Enum.IsDefined(typeof(UnitType), fromUnitType))
            {
                throw new ArgumentOutOfRangeException(
                    $"Convert from Unit Type is not defined, {fromUnitType}");
            }

            if (!Enum.IsDefined(typeof(UnitType), toUnitType))
            {
                throw new ArgumentOutOfRangeException(
                    $"Convert to Unit Type is not defined, {toUnitType}");
            }

            // Throws when exactly one of the two types is below 100, that is, for angle-to-length
            // or length-to-angle; for example, 2 (Arcminute) to 101 fails.
            if (((int)fromUnitType < UnitTypeEnumLengthBase || (int)toUnitType < UnitTypeEnumLengthBase) &&
                ((int)fromUnitType >= UnitTypeEnumLengthBase || (int)toUnitType >= UnitTypeEnumLengthBase))
            {
                throw new ArgumentOutOfRangeException(
                    $"Different Unit Types can't be converted. [{fromUnitType}] to [{toUnitType}]");
            }

            if ((int)fromUnitType < UnitTypeEnumLengthBase)
            {
                // Angle values are already below 100, so the modulo leaves them unchanged; the
                // target angle index below is used raw for the same reason.
                var index = (int)fromUnitType % UnitTypeEnumLengthBase;

                var fromAngleUnit = _angleUnits[index];

                var angle = Angle.From(number, fromAngleUnit);

                // For example, 180 from 0 (Degree) to 4 (Revolution) returns 0.5.
                return this.ConvertAngle(angle, _angleUnits[(int)toUnitType]);
            }

            int fromLengthUnitIndex = (int)fromUnitType % UnitTypeEnumLengthBase;

            var fromLengthUnit = _lengthUnits[fromLengthUnitIndex];

            var length = Length.From(number, fromLengthUnit);

            // For example, 25.4 from 101 (Millimeter) to 105 (Inch) returns 1.
            int toUnitTypeIndex = (int)toUnitType % UnitTypeEnumLengthBase;

            return this.ConvertLength(length, _lengthUnits[toUnitTypeIndex]);
        }

        /// <summary>
        /// Reads the quantity's property for the target unit; only the five units of _angleUnits
        /// are handled, and any other unit throws.
        /// </summary>
        public double ConvertAngle(Angle angle, AngleUnit toAngleUnit)
        {
            switch (toAngleUnit)
            {
                case AngleUnit.Arcminute:
                    return angle.Arcminutes;
                case AngleUnit.Arcsecond:
                    return angle.Arcseconds;
                case AngleUnit.Degree:
                    return angle.Degrees;
                case AngleUnit.Radian:
                    return angle.Radians;
                case AngleUnit.Revolution:
                    return angle.Revolutions;
                default:
                    throw new ArgumentOutOfRangeException(nameof(toAngleUnit), toAngleUnit, null);
            }
        }

        /// <summary>
        /// Handles exactly the eight units of _lengthUnits; any other unit throws.
        /// </summary>
        public double ConvertLength(Length length, LengthUnit toLengthUnit)
        {
            switch (toLengthUnit)
            {
                case LengthUnit.Centimeter:
                    return length.Centimeters;
                case LengthUnit.Foot:
                    return length.Feet;
                case LengthUnit.Inch:
                    return length.Inches;
                case LengthUnit.Meter:
                    return length.Meters;
                case LengthUnit.Micrometer:
                    return length.Micrometers;
                case LengthUnit.Mil:
                    return length.Mils;
                case LengthUnit.Millimeter:
                    return length.Millimeters;
                case LengthUnit.Yard:
                    return length.Yards;
                default:
                    throw new ArgumentOutOfRangeException(nameof(toLengthUnit), toLengthUnit, null);
            }
        }

        /// <summary>
        /// Returns angle types 0 to 4 and then length types 100 to 107, as requested, or an empty
        /// list when both flags are false. The values come from the table lengths, not from the
        /// enum.
        /// </summary>
        public IEnumerable<UnitType> GetUnitTypes(bool isAngle, bool isLength)
        {
            var typeList = new List<UnitType>();

            if (isAngle)
            {
                for (var i = 0; i < _angleUnits.Length; i++)
                {
                    typeList.Add((UnitType)i);
                }
            }

            if (isLength)
            {
                for (var i = 0; i < _lengthUnits.Length; i++)
                {
                    typeList.Add((UnitType)(UnitTypeEnumLengthBase + i));
                }
            }

            return typeList;
        }
    }
}
