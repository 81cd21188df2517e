/*
 * Holds the four solar pump selections (control type, motor control type, power supply, demo mode)
 * and keeps them matched with a device settings provider. Each property setter passes SetProperty
 * a callback that writes the new value back under that property's fixed key. The constructor fills
 * every property from the provider. Export and Import(dictionary) move the same four keys through
 * a string dictionary. Both import paths assign through the public setters and then raise
 * ImportComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.SolarPump.Configuration
{
    public sealed class SolarPumpConfiguration : BindableBase, ISolarPumpConfiguration, ISettingsProviderImportExport
    {
        private readonly ISettingsProvider _settingsProvider;

        private SolarPumpControlType _currentSolarPumpControlType;

        /// <summary>
        /// The provider must be stored before Import runs, because Import reads from it and each
        /// setter's callback writes to it. The key fields' initializers run before this constructor
        /// body, so the keys are already set when Import uses them.
        /// </summary>
        public SolarPumpConfiguration(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;

            Import();
        }

        public SolarPumpControlType CurrentSolarPumpControlType
        {
            get => _currentSolarPumpControlType;
            // The write callback is handed to SetProperty along with the property name, so the new
            // value is persisted under this property's key.
            set =>
                SetProperty(ref _currentSolarPumpControlType, value,
                    nameof(CurrentSolarPumpControlType), () =>
                        _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentSolarPumpControlType, value));
        }
        
        private MotorControlType _currentMotorControlType;

        public MotorControlType CurrentMotorControlType
        {
            get => _currentMotorControlType;
            set => SetProperty(ref _currentMotorControlType, value, nameof(CurrentMotorControlType), () =>
            {
                _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentMotorControlType, value);
            });
        }

        private PowerSupplyType _currentPowerSupplyType;

        public PowerSupplyType CurrentPowerSupplyType
        {
            get => _currentPowerSupplyType;
            set => SetProperty(ref _currentPowerSupplyType, value, nameof(CurrentPowerSupplyType), () =>
                {
                    _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentPowerSupplyType, value);
                });
        }

        private DemoModeType _currentDemoModeType;

        public DemoModeType CurrentDemoMode
        {
            get => _currentDemoModeType;
            // Unlike the three other selections, demo mode is stored by its enum name through
            // WriteDeviceSetting rather than through WriteDeviceSettingEnum.
            set => SetProperty(ref _currentDemoModeType, value, nameof(CurrentDemoMode), () =>
                {
                    _settingsProvider.WriteDeviceSetting(SettingsDemoMode, value.ToString());
                });
        }

        /// <summary>
        /// The fixed setting keys. The provider reads and writes under these keys, and Export and
        /// Import(dictionary) use them as dictionary keys, so changing one breaks reading back
        /// earlier values.
        /// </summary>
        private readonly string SettingNameCurrentSolarPumpControlType = "4F3B3BCD-7DDA-4B45-A448-27A53639EA64";
        private readonly string SettingNameCurrentMotorControlType = "598E25FD-115C-4422-AA25-ADFC8AD28177";
        private readonly string SettingNameCurrentPowerSupplyType = "BA035E31-1AED-437B-8D37-509919D1B17D";
        private readonly string SettingsDemoMode = "9D6F382B-93FD-40FF-8844-E9E9A4CBC7E3";

        /// <summary>
        /// True only when the motor control type is InductionOpenLoop. Any other value, including
        /// NoSelection, gives false.
        /// </summary>
        public bool IsOpenLoopControlType => new List<MotorControlType> { MotorControlType.InductionOpenLoop }.Contains(CurrentMotorControlType);

        /// <summary>
        /// The first three values are written as their numeric enum value, for example "2" rather
        /// than a member name. Demo mode is written as its name. Import(dictionary) reads both
        /// forms back, because Enum.TryParse accepts numbers as well as names.
        /// </summary>
        public IDictionary<string, object> Export()
        {
            return new Dictionary<string, object>
            {
                { SettingNameCurrentSolarPumpControlType,  ((int)CurrentSolarPumpControlType).ToString() },
                { SettingNameCurrentMotorControlType, ((int)CurrentMotorControlType).ToString() },
                { SettingNameCurrentPowerSupplyType, ((int)CurrentPowerSupplyType).ToString() },
                { SettingsDemoMode, CurrentDemoMode.ToString() }
            };
        }

        /// <summary>
        /// A key that is missing, or a value that doesn't parse, resets that property to
        /// NoSelection instead of leaving its current value. Each assignment goes through the
        /// setter, so the value is also written to the settings provider.
        /// </summary>
        public void Import(IDictionary<string, object> settings)
        {
            CurrentSolarPumpControlType = ParseEnumSetting(
                SettingNameCurrentSolarPumpControlType, settings, SolarPumpControlType.NoSelection);

            CurrentMotorControlType = ParseEnumSetting(
                SettingNameCurrentMotorControlType, settings, MotorControlType.NoSelection);

            CurrentPowerSupplyType = ParseEnumSetting(
                SettingNameCurrentPowerSupplyType, settings, PowerSupplyType.NoSelection);

            CurrentDemoMode = ParseEnumSetting(
                SettingsDemoMode, settings, DemoModeType.NoSelection);

            ImportComplete?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Reloads all four values from the provider, using NoSelection when nothing is stored.
        /// Writing them back through the setters lets bound views see the loaded values.
        /// ImportComplete fires only after all four values are set.
        /// </summary>
        public void Import()
        {
            CurrentSolarPumpControlType = _settingsProvider.ReadDeviceSettingEnum(
                SettingNameCurrentSolarPumpControlType, SolarPumpControlType.NoSelection);

            CurrentMotorControlType = _settingsProvider.ReadDeviceSettingEnum(
                SettingNameCurrentMotorControlType, MotorControlType.NoSelection);

            CurrentPowerSupplyType = _settingsProvider.ReadDeviceSettingEnum(
                SettingNameCurrentPowerSupplyType, PowerSupplyType.NoSelection);

            CurrentDemoMode = _settingsProvider.ReadDeviceSetting(
                SettingsDemoMode, DemoModeType.NoSelection);

            ImportComplete?.Invoke(this, new EventArgs());
        }

        public event EventHandler ImportComplete;

        /// <summary>
        /// Returns defaultValue when the key is absent or when the value's string form is not a
        /// name or number that Enum.TryParse accepts. Parsing is case-sensitive because the
        /// overload used has no ignoreCase argument.
        /// </summary>
        internal static T ParseEnumSetting<T>(string key, IDictionary<string, object> valuesDictionary, T defaultValue)
            where T : struct, Enum
        {            
            if (!valuesDictionary.TryGetValue(key, out var valueObj))
            {
                return defaultValue;
            }
            
            return Enum.TryParse(valueObj.ToString(), out T value) ? value : defaultValue;
        }

    }
}
