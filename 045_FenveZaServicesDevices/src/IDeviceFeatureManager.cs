using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Holds the device-feature plug-ins and passes device creation and loading on to them.
    /// </summary>
    public interface IDeviceFeatureManager
    {
        IEnumerable<IDeviceFeature> Features { get; }

        void Initialise();

        void OnDeviceCreation(IDevice device);

        void OnDeviceLoading(IDevice device);
    }
}
