/*
 * Offers the unit precisions and the measurement units that fit the axis's machine type, restores
 * the stored choice of each, and stores every new non-null choice. Changing the unit also
 * announces its description, which is the selected unit's name.
 */
namespace RENLEZA.Aoi.Settings
{
	using System.Collections.Generic;
	using System.Linq;
	using FenveZa.Connect.Extensions;
	using RENLEZA.Aoi.Configuration.PlcCm;
	using RENLEZA.Aoi.Constants;
	using RENLEZA.Aoi.DataModel;
	using RENLEZA.Aoi.ExtensionMethods;
	using RENLEZA.Aoi.Repositories;
	using RENLEZA.Aoi.Units;
	using RENLEZA.Aoi.ViewModels;

	/// <summary>
	/// The user units of the axis: a length unit for a linear machine type, an angle unit otherwise,
	/// and a precision; both choices are kept as device settings.
	/// </summary>
	public sealed class SystemUnitSetting : BindableBase, ISystemUnitSetting
	{
		private readonly ISettingsProvider _settingsProvider;
		private EnumComboItemDataModel<UnitPrecision> _unitPrecisionSelected;
		private EnumComboItemDataModel<UnitType> _unitTypeSelected;

		public SystemUnitSetting(ISettingsProvider settingsProvider, IDataRepository dataRepository, IAxisConfiguration axisConfiguration)
		{
			_settingsProvider = settingsProvider;
			UnitPrecisions = dataRepository.UnitPrecisions.ToList();
			// The two flags passed are always opposite, so only one kind of unit is listed, chosen
			// by IsLinearMachineType.
			UnitTypes = dataRepository.GetMeasurementUnits(!axisConfiguration.IsLinearMachineType, axisConfiguration.IsLinearMachineType).ToList();

			// A stored value not in the list, or no stored value, falls back to the first item. An
			// empty list leaves the selection null.
			var unitPrecision = settingsProvider.ReadDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementPrecision, UnitPrecision.Precision0);
			_unitPrecisionSelected = UnitPrecisions.FirstOrDefault(x => Equals(x.Item, unitPrecision)) ?? UnitPrecisions.FirstOrDefault();
			// When nothing is stored, the default read back is the first listed unit, or the
			// enum's default if the list is empty.
			var unitType = settingsProvider.ReadDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementUnit, UnitTypes.FirstOrDefault()?.Item ?? default(UnitType));
			_unitTypeSelected = UnitTypes.FirstOrDefault(x => Equals(x.Item, unitType)) ?? UnitTypes.FirstOrDefault();
		}

		public IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions { get; }

		public EnumComboItemDataModel<UnitPrecision> UnitPrecisionSelected
		{
			get => _unitPrecisionSelected;
			set => SetProperty(ref _unitPrecisionSelected, value, () =>
			{
				// Clearing the selection stores nothing, so the last stored precision comes back
				// on the next restore.
				if (value != null)
				{
					_settingsProvider.WriteDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementPrecision, value.Item);
				}
			});
		}

		public IEnumerable<EnumComboItemDataModel<UnitType>> UnitTypes { get; }

		public EnumComboItemDataModel<UnitType> UnitTypeSelected
		{
			get => _unitTypeSelected;
			set => SetProperty(ref _unitTypeSelected, value, () =>
			{
				if (value != null)
				{
					_settingsProvider.WriteDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementUnit, value.Item);
				}

				// Raised even for null, in which case the description becomes empty.
				RaisePropertyChanged(nameof(UserUnitTypeDescription));
			});
		}

		/// <summary>
		/// The name of the selected unit, shown beside the values given in user units.
		/// </summary>
		public string UserUnitTypeDescription => UnitTypeSelected?.Name ?? string.Empty;
	}
}
