/*
 * Keeps the user's PLC, control and machine type selections for an axis, writes each change to the
 * settings provider and raises PropertyChanged itself rather than through a base class. The
 * constructor loads the stored selections through Import, and both Import overloads set PLC,
 * control and machine type in that order before raising ImportComplete. The derived Is properties
 * only read CurrentControlType or CurrentMachineType and raise no change notification of their
 * own. Export and the dictionary Import round-trip each selection as its enum's integer value in
 * string form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Annotations;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.ExtensionMethods;
using Newtonsoft.Json;

namespace RENLEZA.Aoi.Configuration.PlcCm
{
    public sealed class AxisConfiguration : IAxisConfiguration, ISettingsProviderImportExport
    {
        private readonly ISettingsProvider _settingsProvider;
        private PlcType _currentPlcType;
        /// <summary>
        /// Control and machine type start at NoSelection, so a constructor Import that reads
        /// NoSelection hits the setter's equality check and writes nothing back.
        /// </summary>
        private MachineType _currentMachineType = MachineType.NoSelection;
        private ControlType _currentControlType = ControlType.NoSelection;

        public event EventHandler ImportComplete;
        /// <summary>
        /// Keys used both for device settings and for the export dictionary; renaming one leaves
        /// earlier stored values unread.
        /// </summary>
        private string SettingNameCurrentPlcType => "CT.Aoi.ViewModels.AoiViewModel.CurrentPlcType";
        private string SettingNameCurrentControlType => "CT.Aoi.ViewModels.AoiViewModel.CurrentControlType";
        private string SettingNameCurrentMachineType => "CT.Aoi.ViewModels.AoiViewModel.CurrentMachineType";

        public AxisConfiguration(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            Import();
        }

        /// <summary>
        /// User selected Plc type
        /// </summary>
        public PlcType CurrentPlcType
        {
            get { return _currentPlcType; }
            set
            {
                // Assigning the current value returns early, so there is no redundant write and no
                // PropertyChanged.
                if (value == _currentPlcType)
                    return;

                // The field is updated and persisted before the notification, so handlers reading
                // the property see the new value.
                _currentPlcType = value;
                _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentPlcType, value);
                OnPropertyChanged(nameof(CurrentPlcType));
            }
        }

        /// <summary>
        /// User selected PLC Control Type
        /// </summary>
        public ControlType CurrentControlType
        {
            get { return _currentControlType; }
            set
            {
                if (value == _currentControlType)
                    return;

                _currentControlType = value;
                _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentControlType, value);
                OnPropertyChanged(nameof(CurrentControlType));
            }
        }

        /// <summary>
        /// User selected Machine Type
        /// </summary>
        public MachineType CurrentMachineType
        {
            get { return _currentMachineType; }
            set
            {
                if (value == _currentMachineType)
                    return;

                _currentMachineType = value;
                _settingsProvider.WriteDeviceSettingEnum(SettingNameCurrentMachineType, value);
                OnPropertyChanged(nameof(CurrentMachineType));
            }
        }

        public bool IsPositionCapableControlType
        {
            get
            {
                // Only PositionShaftControl and ElectronicGearBox qualify; each of them also
                // counts as AMC-related and closed loop.
                var positionCapableControlTypes = new List<ControlType>
                {
                    ControlType.PositionShaftControl,
                    ControlType.ElectronicGearBox
                };
                return positionCapableControlTypes.Contains(CurrentControlType);
            }
        }

        public bool IsAmcRelatedControlType
        {
            get
            {
                // Adds SpeedShaftControl to the position-capable types.
                var amcRelatedControlTypes = new List<ControlType>
                {
                    ControlType.SpeedShaftControl,
                    ControlType.PositionShaftControl,
                    ControlType.ElectronicGearBox
                };
                return amcRelatedControlTypes.Contains(CurrentControlType);
            }
        }

        /// <summary>
        /// ElectronicGearBox makes all four control checks true: EGB, position-capable, AMC-related
        /// and closed loop.
        /// </summary>
        public bool IsEgbControlType => (CurrentControlType == ControlType.ElectronicGearBox);

        public bool IsClosedLoopControlType
        {
            get
            {
                // The widest control-type set: the AMC-related types plus RpmShaftControl, so
                // RpmShaftControl is closed loop without being AMC-related.
                var closedLoopControlTypes = new List<ControlType>
                {
                    ControlType.RpmShaftControl,
                    ControlType.SpeedShaftControl,
                    ControlType.PositionShaftControl,
                    ControlType.ElectronicGearBox
                };
                return closedLoopControlTypes.Contains(CurrentControlType);
            }
        }

        public bool IsRotaryMachineType
        {
            get
            {
                // The rotary and linear lists share no member, so NoSelection or any unlisted
                // machine type makes both properties false.
                var rotaryMachineTypes = new List<MachineType>
                {
                    MachineType.StandardGearboxRatio,
                    MachineType.BeltAndPulley,
                    MachineType.WormDrive
                };
                return rotaryMachineTypes.Contains(CurrentMachineType);
            }
        }

        public bool IsLinearMachineType
        {
            get
            {
                var rotaryMachineTypes = new List<MachineType>
                {
                    MachineType.BallScrewLinearSlide,
                    MachineType.RackAndPinion,
                    MachineType.Conveyor
                };
                return rotaryMachineTypes.Contains(CurrentMachineType);
            }
        }

        public IDictionary<string, object> Export()
        {
            // Each selection is stored as its integer value in string form, e.g. a member with
            // underlying value 3 is written as "3".
            return new Dictionary<string, object>()
                          {
                              { SettingNameCurrentPlcType, ((int)CurrentPlcType).ToString() },
                              { SettingNameCurrentControlType, ((int)CurrentControlType).ToString() },
                              { SettingNameCurrentMachineType, ((int)CurrentMachineType).ToString() }
                          };
        }

        public void Import(IDictionary<string, object> settings)
        {
            // Missing or unparsable entries fall back to PlcType.None and NoSelection; each
            // assignment goes through its setter, so changed values are also written to the
            // settings provider.
            CurrentPlcType = ReadEnumSetting(SettingNameCurrentPlcType, settings, PlcType.None);
            CurrentControlType = ReadEnumSetting(SettingNameCurrentControlType, settings, ControlType.NoSelection);
            CurrentMachineType = ReadEnumSetting(SettingNameCurrentMachineType, settings, MachineType.NoSelection);
            ImportComplete?.Invoke(this, new EventArgs());
        }

        public void Import()
        {
            CurrentPlcType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentPlcType, PlcType.None);
            CurrentControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentControlType, ControlType.NoSelection);
            CurrentMachineType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentMachineType, MachineType.NoSelection);
            ImportComplete?.Invoke(this, new EventArgs());
        }


        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        internal static T ReadEnumSetting<T>(string key, IDictionary<string, object> valuesDictionary, T defaultValue) where T : struct, Enum
        {
            object value;
            if (!valuesDictionary.TryGetValue(key, out value))
                return defaultValue;

            T result;
            // Enum.TryParse takes numeric strings or member names, case-sensitively; anything else
            // returns defaultValue.
            return Enum.TryParse(value.ToString(), out result) ? result : defaultValue;
        }
    }
}
