/*
 * Declares the device service contract for creating, cloning and matching offline, online and slot
 * devices, and for looking up proxies, version lists, option and drive names and brake ratings,
 * along with a two-valued mapping direction.
 */
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Services.Devices.Brake;
using FenveZa.Setup.Services.Devices.Proxies;

namespace FenveZa.Setup.Services.Devices
{
    public interface IDeviceServices
    {
        bool SupportsCommissioningWorkflow(IClassifier classifier);
        bool SupportsCommissioningWorkflow(IDevice device);
        IDevice CreateOfflineClone(IDevice device);
        /// <summary>
        /// Takes only numeric family and derivative codes plus a drive mode, with no connection or
        /// parameter file.
        /// </summary>
        IDevice CreateOfflineDevice(int family, int derivative, DriveModes mode);
        IDevice CreateOfflineDevice(IParameterFile file);
        bool MakeDeviceMatch(IDevice device, IDevice refDevice);
        IDevice CreateOnlineDevice(ConnectionSettings settings);
        /// <summary>
        /// The caller picks the proxy kind through the type argument, which must implement IProxy.
        /// </summary>
        TProxyType GetDeviceProxy<TProxyType>(IDevice device) where TProxyType : IProxy;
        IEnumerable<IClassifier> GetDeviceVersions(IClassifier device);
        IDevice SetSlotDevice(IDevice parent, int slotNumber, IClassifier classifier);
        string GetOptionName(int optionId);
        string GetDriveName(int product, int derivative);
        /// <summary>
        /// Returns the model, minimum resistance and power ratings held in BrakeDataEntry.
        /// </summary>
        BrakeDataEntry GetBrakeRatingData(IDevice device);
    }

    public enum MappingMode
    {
        Input,
        Output,
    }
}
