/*
 * Common contract for machine-type unit settings: try-pattern queries for user units per
 * revolution in a target unit and for the ratio, plus a selectable unit type with change events.
 */
namespace RENLEZA.Aoi.Settings
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using DataModel;
	using Units;

	public interface IMachineTypeUnitSetting
	{
		bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result);

		bool TryGetRatio(out double result);

		IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypeList { get; }

		EnumComboItemDataModel<UnitType> UnitTypeSelected { get; set; }

		event PropertyChangedEventHandler RatioTypeSelectedChanged;

		event PropertyChangedEventHandler UnitTypeSelectedChanged;

		/// <summary>
		/// Declared directly rather than through INotifyPropertyChanged, so implementers do not
		/// satisfy that interface through this one.
		/// </summary>
		event PropertyChangedEventHandler PropertyChanged;
	}
}
