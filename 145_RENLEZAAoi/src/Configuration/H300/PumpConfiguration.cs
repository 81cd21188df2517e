/*
 * Keeps the H300 pump and motor control type selections, writes each change to the settings
 * provider and converts them to and from a string dictionary. Construction immediately loads the
 * stored selections, so the object starts in step with the device settings. Each Import overload
 * assigns the pump type, then the motor type, and only then raises ImportComplete. Export stores
 * the integer value of each enum, which ReadEnumSetting turns back into the member on import.
 */
using System;
using System.Collections.Generic;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.ViewModels;
using FenveZa.Common.Utils;
using System.Linq;

namespace RENLEZA.Aoi.Configuration.H300
{
    public class PumpConfiguration : BindableBase, IPumpConfiguration, ISettingsProviderImportExport
    {
        private readonly ISettingsProvider _settingsProvider;
        private PumpControlType _currentPumpControlType;
        private MotorControlType _currentMotorType;
        /// <summary>
        /// Fixed keys used for both device settings and the exported dictionary; renaming one
        /// leaves earlier stored values unread.
        /// </summary>
        private readonly string SettingNameCurrentPumpType = "B7CE8BA7-7D33-4013-9F3B-DC0B28370DF3";
        private readonly string SettingNameCurrentMotorType = "09627CDF-608D-479E-855F-225E5AB32047";
        public event EventHandler ImportComplete;

        public PumpConfiguration(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            // Nothing can have subscribed to ImportComplete during construction, so this load
            // raises it to no one.
            Import();
        }

        public PumpControlType CurrentPumpControlType
        {
            get { return _currentPumpControlType; }
            set
            {
                // SetProperty receives the property name and a callback that writes the new value
                // to the settings provider.
                SetProperty(ref _currentPumpControlType, value, nameof(CurrentPumpControlType), () =>
                {
                    _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentPumpType, value);
                });
            }
        }

        public MotorControlType CurrentMotorControlType
        {
            get { return _currentMotorType; }
            set
            {
                SetProperty(ref _currentMotorType, value, nameof(CurrentMotorControlType),
                    () => { _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentMotorType, value); });
            }
        }

        public bool IsOpenLoopMotorType
        {
            get
            {
                // InductionOpenLoop is the only open-loop motor type; the list is recreated on
                // each read.
                var openLoopMotorTypes = new List<MotorControlType>
                {
                    MotorControlType.InductionOpenLoop
                };
                return openLoopMotorTypes.Contains(CurrentMotorControlType);
            }
        }

        public void Import(IDictionary<string, object> settings)
        {
            // An absent key or unparsable value falls back to NoSelection instead of throwing.
            CurrentPumpControlType = ReadEnumSetting(SettingNameCurrentPumpType, settings, PumpControlType.NoSelection);
            CurrentMotorControlType = ReadEnumSetting(SettingNameCurrentMotorType, settings, MotorControlType.NoSelection);
            ImportComplete?.Invoke(this, new EventArgs());
        }

        public void Import()
        {
            CurrentPumpControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentPumpType, PumpControlType.NoSelection);
            CurrentMotorControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentMotorType, MotorControlType.NoSelection);
            ImportComplete?.Invoke(this, new EventArgs());
        }

        public IDictionary<string, object> Export()
        {
            // Each selection is written as a numeric string, e.g. a member with underlying value 1
            // becomes "1".
            return new Dictionary<string, object>()
            {
                { SettingNameCurrentPumpType, ((int)CurrentPumpControlType).ToString() },
                { SettingNameCurrentMotorType, ((int)CurrentMotorControlType).ToString() },
            };
        }

        internal static T ReadEnumSetting<T>(string key, IDictionary<string, object> valuesDictionary, T defaultValue) where T : struct, Enum
        {
            object value;
            if (!valuesDictionary.TryGetValue(key, out value))
                return defaultValue;

            T result;
            // Enum.TryParse takes numeric strings or member names, so values from Export
            // round-trip; anything else returns defaultValue.
            return Enum.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
