/*
 * InheritedExport makes MEF export every implementing type under this interface's contract.
 */
using System.ComponentModel.Composition;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    [InheritedExport]
    public interface IDeviceDiscoveryServiceProvider
    {
        IDeviceDiscoveryService Service { get; }
    }
}
