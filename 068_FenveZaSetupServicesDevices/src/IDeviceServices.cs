/*
 * Declares the device operations used by setup: commissioning checks, creating offline, cloned or
 * online devices, slot assignment, proxy selection, and name and brake-data lookup.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Services.Devices.Brake;

namespace FenveZa.Setup.Services.Devices
{
    public interface IDeviceServices
    {
        bool SupportsCommissioningWorkflow(IClassifier classifier);

        bool SupportsCommissioningWorkflow(IDevice device);

        IDevice CreateOfflineClone(IDevice device);

        bool MakeDeviceMatch(IDevice device, IDevice refDevice);

        IDevice CreateOfflineDevice(int family, int derivative, Common.Devices.DriveModes mode);

        IDevice CreateOfflineDevice(IParameterFile file);

        IDevice CreateOnlineDevice(ConnectionSettings settings);

        /// <summary>
        /// In DeviceServices, a proxy type or device family it does not recognise returns default.
        /// </summary>
        TProxyType GetDeviceProxy<TProxyType>(IDevice device)
            where TProxyType : Proxies.IProxy;

        IEnumerable<IClassifier> GetDeviceVersions(IClassifier device);

        /// <summary>
        /// A null classifier clears the slot and returns null, as does a slot already holding the
        /// same device ignoring version.
        /// </summary>
        IDevice SetSlotDevice(IDevice parent, int slotNumber, IClassifier classifier);

        string GetOptionName(int optionId);

        string GetDriveName(int family, int derivative);

        BrakeDataEntry GetBrakeRatingData(IDevice device);
    }
}
