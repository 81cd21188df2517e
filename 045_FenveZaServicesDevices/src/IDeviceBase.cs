using System;
using System.ComponentModel;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Connection;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Slots;

namespace FenveZa.Devices
{
    /// <summary>
    /// Merges the device, configuration, slot, property, parameter and menu access interfaces into
    /// one disposable base shared by drives and options.
    /// </summary>
    public interface IDeviceBase : IDevice, IDeviceConfiguration, ISlotAccessor, IPropertyAccessor, INotifyPropertyChanged, IParameters, IDeviceParameterAccessor, IMenuAccessor, IParameterBlockValues, IDisposable
    {
        /// <summary>
        /// Gets the drive GUID.
        /// </summary>
        /// <value>The GUID.</value>
        Guid Guid { get; }

        /// <summary>
        /// Get a value indicating  whether this instance is initialised.
        /// I.e. The PC and device have been connected, the device has been identified, and fully initialised (parameters, menus and slots).
        /// </summary>
        bool IsInitialised { get; }
        
        /// <summary>
        /// Reports whether the device is reachable now, as distinct from IsInitialised.
        /// </summary>
        bool IsOnline { get; }
        ConnectionSettings ConnectionSettings { get; set; }

        MetaData Meta { get; }
        string UserNotes { get; set; }

        /// <summary>
        /// The flag chooses between a full refresh and a partial one.
        /// </summary>
        void Refresh(bool all);
    }
}
