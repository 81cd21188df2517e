/*
 * Holds the axis user unit and display precision for binding and writes each new selection back to
 * the device settings. The constructor reads the stored values, matches them against lists built
 * once from the unit repository, and falls back to each list's first entry. When a list is empty
 * the selection becomes null.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Settings
{
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.GuidedSetup.Shared.Settings;
    using FenveZa.GuidedSetup.Shared.Units;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

    /// <summary>
    /// The user unit and precision of the axis, kept in the device settings; a linear machine
    /// offers length units, any other machine angle units.
    /// </summary>
    public sealed class SystemUnitSetting : BindableBase, ISystemUnitSetting
    {
        private readonly ISettingsProvider _settingsProvider;
        private EnumComboItemDataModel<UnitPrecision> _unitPrecisionSelected;
        private EnumComboItemDataModel<UnitType> _unitTypeSelected;

        public SystemUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IAxisConfiguration axisConfiguration)
        {
            _settingsProvider = settingsProvider;
            // Both lists are copied with ToList, so the repeated FirstOrDefault searches below run
            // over one fixed snapshot.
            UnitPrecisions = dataRepository.UnitPrecisions.ToList();
            // Arguments (angles, lengths): a linear machine gets (false, true) and every other
            // machine gets (true, false).
            UnitTypes = dataRepository.GetMeasurementUnits(!axisConfiguration.IsLinearMachineType, axisConfiguration.IsLinearMachineType).ToList();

            var unitPrecision = settingsProvider.ReadDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementPrecision, UnitPrecision.Precision0);
            // Fields are set directly, not through the setters, so building the object writes
            // nothing back to the device settings.
            _unitPrecisionSelected = UnitPrecisions.FirstOrDefault(x => Equals(x.Item, unitPrecision)) ?? UnitPrecisions.FirstOrDefault();
            // The default is the first unit in the list, or default(UnitType) when the list is
            // empty.
            var unitType = settingsProvider.ReadDeviceSettingEnum(DeviceSettingNames.SystemUnitSettingSelectedMeasurementUnit, UnitTypes.FirstOrDefault()?.Item ?? default(UnitType));
            _unitTypeSelected = UnitTypes.FirstOrDefault(x => Equals(x.Item, unitType)) ?? UnitTypes.FirstOrDefault();
        }

        public IEnumerable<EnumComboItemDataModel<UnitPrecision>> UnitPrecisions { get; }

        public EnumComboItemDataModel<UnitPrecision> UnitPrecisionSelected
        {
            get => _unitPrecisionSelected;
            set => SetProperty(ref _unitPrecisionSelected, value, () =>
            {
                // A null selection is kept in the field but never written to the device settings.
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

                // Raised whether or not the value was null, because the description falls back to
                // an empty string for null.
                RaisePropertyChanged(nameof(UserUnitTypeDescription));
            });
        }

        /// <summary>
        /// Empty when no unit is selected.
        /// </summary>
        public string UserUnitTypeDescription => UnitTypeSelected?.Name ?? string.Empty;
    }
}
