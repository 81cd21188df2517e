/*
 * Holds the axis's PLC, control and machine type and mirrors each into a device setting. The
 * constructor loads the stored values through the property setters. A setter that changes a value
 * writes it straight back to the settings provider and raises PropertyChanged for the property and
 * the listed derived flags. Export and Import(IDictionary) move the three values in and out of a
 * macro as integer strings, and both Import overloads raise ImportComplete once all three are set.
 * The Is flags group control and machine types into categories so callers need not compare enum
 * members.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
    using FenveZa.GuidedSetup.Shared.Configuration;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

    /// <summary>
    /// PLC type, control type and machine type of the axis, kept in the device settings and taken
    /// in and out of macro files with the other settings.
    /// </summary>
    public sealed class AxisConfiguration : IAxisConfiguration, ISettingsProviderImportExport
    {
        /// <summary>
        /// These keys name both the device settings and the macro dictionary entries, so Export and
        /// Import agree on them.
        /// </summary>
        private const string SettingNameCurrentPlcType = "CT.Aoi.ViewModels.AoiViewModel.CurrentPlcType";
        private const string SettingNameCurrentControlType = "CT.Aoi.ViewModels.AoiViewModel.CurrentControlType";
        private const string SettingNameCurrentMachineType = "CT.Aoi.ViewModels.AoiViewModel.CurrentMachineType";

        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// Starts at the enum's default value, while the other two fields start at NoSelection. Set
        /// skips the write when a loaded value equals the starting one.
        /// </summary>
        private PlcType _currentPlcType;
        private ControlType _currentControlType = ControlType.NoSelection;
        private MachineType _currentMachineType = MachineType.NoSelection;

        public AxisConfiguration(ISettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            // Loading goes through the setters, so any value that differs from the starting field
            // value is written back to the device settings as read. No handler can be attached to
            // the events yet.
            Import();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler ImportComplete;

        public PlcType CurrentPlcType
        {
            get => _currentPlcType;
            set => Set(ref _currentPlcType, value, SettingNameCurrentPlcType, nameof(CurrentPlcType));
        }

        public ControlType CurrentControlType
        {
            get => _currentControlType;
            // Besides CurrentControlType, this notifies the four control-type flags, since each
            // one is computed from it on every read.
            set => Set(ref _currentControlType, value, SettingNameCurrentControlType, nameof(CurrentControlType),
                nameof(IsPositionCapableControlType), nameof(IsAmcRelatedControlType), nameof(IsEgbControlType), nameof(IsClosedLoopControlType));
        }

        public MachineType CurrentMachineType
        {
            get => _currentMachineType;
            set => Set(ref _currentMachineType, value, SettingNameCurrentMachineType, nameof(CurrentMachineType),
                nameof(IsRotaryMachineType), nameof(IsLinearMachineType));
        }

        /// <summary>
        /// The flags nest: EGB is position capable, position capable is AMC related, and AMC
        /// related is closed loop. For example, ElectronicGearBox makes all four true, while
        /// RpmShaftControl makes only IsClosedLoopControlType true.
        /// </summary>
        public bool IsPositionCapableControlType =>
            CurrentControlType == ControlType.PositionShaftControl || CurrentControlType == ControlType.ElectronicGearBox;

        public bool IsAmcRelatedControlType => CurrentControlType == ControlType.SpeedShaftControl || IsPositionCapableControlType;

        public bool IsEgbControlType => CurrentControlType == ControlType.ElectronicGearBox;

        public bool IsClosedLoopControlType => CurrentControlType == ControlType.RpmShaftControl || IsAmcRelatedControlType;

        /// <summary>
        /// NoSelection, and any type listed neither here nor in IsLinearMachineType, make both
        /// machine flags false.
        /// </summary>
        public bool IsRotaryMachineType =>
            CurrentMachineType == MachineType.StandardGearboxRatio || CurrentMachineType == MachineType.BeltAndPulley || CurrentMachineType == MachineType.WormDrive;

        public bool IsLinearMachineType =>
            CurrentMachineType == MachineType.BallScrewLinearSlide || CurrentMachineType == MachineType.RackAndPinion || CurrentMachineType == MachineType.Conveyor;

        /// <summary>
        /// Frequency control runs an induction motor; FrequencyPmShaftControl is its permanent-magnet
        /// counterpart.
        /// </summary>
        public bool IsInductionMotorType => CurrentControlType == ControlType.FrequencyShaftControl;

        public IDictionary<string, object> Export()
        {
            // Each value is stored as the enum's integer value in text, which Read parses back on
            // import.
            return new Dictionary<string, object>
            {
                { SettingNameCurrentPlcType, ((int)CurrentPlcType).ToString() },
                { SettingNameCurrentControlType, ((int)CurrentControlType).ToString() },
                { SettingNameCurrentMachineType, ((int)CurrentMachineType).ToString() },
            };
        }

        public void Import(IDictionary<string, object> settings)
        {
            // Each value goes through its setter, so changes are also written to the device
            // settings and announced. ImportComplete follows even when nothing changed.
            CurrentPlcType = Read(settings, SettingNameCurrentPlcType, PlcType.None);
            CurrentControlType = Read(settings, SettingNameCurrentControlType, ControlType.NoSelection);
            CurrentMachineType = Read(settings, SettingNameCurrentMachineType, MachineType.NoSelection);
            ImportComplete?.Invoke(this, EventArgs.Empty);
        }

        public void Import()
        {
            CurrentPlcType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentPlcType, PlcType.None);
            CurrentControlType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentControlType, ControlType.NoSelection);
            CurrentMachineType = _settingsProvider.ReadDeviceSettingEnum(SettingNameCurrentMachineType, MachineType.NoSelection);
            ImportComplete?.Invoke(this, EventArgs.Empty);
        }

        private static T Read<T>(IDictionary<string, object> settings, string key, T defaultValue)
            where T : struct, Enum
        {
            // A missing key, a null value, or text that is neither a member name nor a number
            // falls back to the default. Enum.TryParse also accepts numeric strings, and a number
            // with no matching member still parses and is kept.
            return settings.TryGetValue(key, out var value) && Enum.TryParse(value?.ToString(), out T result) ? result : defaultValue;
        }

        private void Set<T>(ref T field, T value, string settingName, params string[] propertyNames)
            where T : struct, Enum
        {
            // Equal values return early: there is no settings write and no PropertyChanged.
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            // The setting is written before the events, so handlers that read the settings
            // provider see the new value.
            _settingsProvider.WriteDeviceSettingEnum(settingName, value);
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
