using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;

namespace FenveZa.Devices
{
    /// <summary>
    /// A drive or option module: its configuration, menus and parameters, slots and properties,
    /// and the value provider (connection or parameter file) its values come from.
    /// </summary>
    public interface IDevice : IDeviceConfiguration, IParameters, ISlotAccessor, IPropertyAccessor, INotifyPropertyChanged, IDisposable
    {
        string DisplayName { get; set; }

        string Image { get; }

        string Help { get; }

        string MetaData { get; }

        string ParameterReferenceGuide { get; }

        ulong SerialNumber { get; }

        /// <summary>
        /// The slot the device sits in; 0 for a drive.
        /// </summary>
        int SlotNumber { get; }

        int FirmwareVersion { get; }

        object Owner { get; set; }

        IEnumerable<IEnum> Languages { get; }

        IEnumerable<IModel> Models { get; }

        IEnumerable<IMode> Modes { get; }

        IEnumerable<IRegion> Regions { get; }

        IEnumerable<IVersion> Versions { get; }

        IValueProvider ValueProvider { get; }

        void OpenValueProvider(IValueProvider valueProvider);

        void CloseValueProvider();

        void DetachValueProvider();

        /// <summary>
        /// Writes the device's values to its value provider.
        /// </summary>
        bool SaveToValueProvider(bool write = true);

        OnlineState OnlineState { get; }

        bool IsOnline { get; }

        event OnlineStateChanged OnlineStateChanged;

        event EventHandler DestinationPropertyChanged;

        bool Default(IEnum region, DefaultScope scope = DefaultScope.Drive);

        bool Reset();

        bool ResetOptions();

        void ClearMonitoring(object user);

        bool IsModifiedByUser { get; }

        void ResetModifiedByUser();

        void UpdateCustomMenus(IFileValueProvider valueProvider);

        /// <summary>
        /// Writes a file generated from the device's database to path (the keypad string data the keypad tool builds
        /// its string database from).
        /// </summary>
        void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path);
    }
}
