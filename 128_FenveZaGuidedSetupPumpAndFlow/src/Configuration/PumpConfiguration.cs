/*
 * Holds the selected pump and motor control types and keeps each in step with the device settings
 * store and with a dictionary of exportable settings. Construction loads both values from the
 * settings provider. Each property setter hands SetProperty a callback that writes the new value
 * back to the provider under that value's fixed key. Export turns both enums into their integer
 * text, and Import(settings) reads that text back through ReadEnumSetting, falling back to
 * NoSelection. Both Import overloads assign through the properties and then raise ImportComplete.
 */
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using System;
using System.Collections.Generic;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using System.Linq;

namespace FenveZa.GuidedSetup.PumpAndFlow.Configuration
{
    public sealed class PumpConfiguration : BindableBase, IPumpConfiguration, ISettingsProviderImportExport
    {
        private readonly ISettingsProvider _settingsProvider;
        private PumpControlType _currentPumpControlType;
        private MotorControlType _currentMotorControlType;
        /// <summary>
        /// The same key names each value in the device settings and in the exported dictionary.
        /// </summary>
        private readonly string SettingNameCurrentPumpControlType = "3119E834-27F4-4100-9D73-3D846C497605";
        private readonly string SettingNameCurrentMotorControlType = "686B83EA-669E-4737-BFC9-E9DB8898C956";
        public event EventHandler ImportComplete;

        public PumpConfiguration(ISettingsProvider settingsProvider)
        {
            // Assigned before Import, because Import goes through the setters, whose callbacks
            // write to this provider.
            _settingsProvider = settingsProvider;
            Import();
        }

        public PumpControlType CurrentPumpControlType
        {
            get { return _currentPumpControlType; }
            set
            {
                SetProperty(ref _currentPumpControlType, value, nameof(CurrentPumpControlType), () =>
                {
                    _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentPumpControlType, value);
                });
            }
        }

        public MotorControlType CurrentMotorControlType
        {
            get { return _currentMotorControlType; }
            set
            {
                SetProperty(ref _currentMotorControlType, value, nameof(CurrentMotorControlType),
                    () => { _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentMotorControlType, value); });
            }
        }

        public bool IsOpenLoopControlType
        {
            get
            {
                // Only InductionOpenLoop counts as open loop, so NoSelection and every other motor
                // type give false.
                var openLoopMotorTypes = new List<MotorControlType>
                {
                    MotorControlType.InductionOpenLoop
                };
                return openLoopMotorTypes.Contains(CurrentMotorControlType);
            }
        }

        public IDictionary<string, object> Export()
        {
            // Values are stored as the enum's integer text. For example, a member with value 2
            // becomes "2", which ReadEnumSetting parses back into the same member.
            return new Dictionary<string, object>()
            {
                { SettingNameCurrentPumpControlType, ((int)CurrentPumpControlType).ToString() },
                { SettingNameCurrentMotorControlType, ((int)CurrentMotorControlType).ToString() },
            };
        }

        public void Import(IDictionary<string, object> settings)
        {
            CurrentPumpControlType = ReadEnumSetting(SettingNameCurrentPumpControlType, settings, PumpControlType.NoSelection);
            CurrentMotorControlType = ReadEnumSetting(SettingNameCurrentMotorControlType, settings, MotorControlType.NoSelection);
            // Raised after both properties are assigned, so handlers see both imported values.
            ImportComplete?.Invoke(this, new EventArgs());
        }

        public void Import()
        {
            CurrentPumpControlType =
                _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentPumpControlType, PumpControlType.NoSelection);
            CurrentMotorControlType =
                _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentMotorControlType, MotorControlType.NoSelection);
            ImportComplete?.Invoke(this, new EventArgs());
        }

        internal static T ReadEnumSetting<T>(string key, IDictionary<string, object> valuesDictionary, T defaultValue) where T : struct, Enum
        {
            object value;
            // A missing key yields the caller's default, which is NoSelection for both calls in
            // Import.
            if (!valuesDictionary.TryGetValue(key, out value))
                return defaultValue;

            T result;
            // Enum.TryParse accepts a member name or its integer text; text that fits neither
            // gives the default.
            return Enum.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
