/*
 * Unit conversion contract: converts between two UnitType values, converts UnitsNet Angle or
 * Length quantities to a chosen unit, and lists unit types filtered by angle or length.
 */
using System.Collections.Generic;

using UnitsNet;

namespace FenveZa.GuidedSetup.Shared.Units
{
    public interface IUnitsHelper
    {
        double Convert(double number, UnitType fromUnitType, UnitType toUnitType);

        double ConvertAngle(Angle angle, UnitsNet.Units.AngleUnit toAngleUnit);

        double ConvertLength(Length length, UnitsNet.Units.LengthUnit toLengthUnit);

        IEnumerable<UnitType> GetUnitTypes(bool isAngle, bool isLength);
    }
}
