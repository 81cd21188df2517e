namespace RENLEZA.Aoi.Units
{
	using System.Collections.Generic;
	using UnitsNet;
	using UnitsNet.Units;

	/// <summary>
	/// Unit conversions between UnitType values and UnitsNet quantities.
	/// </summary>
	public interface IUnitsHelper
	{
		/// <summary>
		/// Convert toUnit value from fromUnit
		/// </summary>
		/// <param name="number">From number</param>
		/// <param name="fromUnitType">From unit type</param>
		/// <param name="toUnitType">To unit type</param>
		/// <returns>Converted number</returns>
		double Convert(double number, UnitType fromUnitType, UnitType toUnitType);

		double ConvertAngle(Angle angle, AngleUnit toAngleUnit);

		double ConvertLength(Length length, LengthUnit toLengthUnit);

		/// <summary>
		/// Filters unit types by the angle and length flags.
		/// </summary>
		IEnumerable<UnitType> GetUnitTypes(bool isAngle, bool isLength);
	}
}
