/*
 * Change-notifying system unit settings: a list and a selection for unit precision and for unit
 * type, plus a read-only description of the user unit type.
 */
namespace RENLEZA.Aoi.Settings
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.Constants;
	using DataModel;
	using Units;

	public interface ISystemUnitSetting : INotifyPropertyChanged
	{
		IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions { get; }

		EnumComboItemDataModel<UnitPrecision> UnitPrecisionSelected { get; set; }

		IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypes { get; }

		EnumComboItemDataModel<UnitType> UnitTypeSelected { get; set; }

		string UserUnitTypeDescription { get; }
	}
}
