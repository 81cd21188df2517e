using System.Runtime.CompilerServices;

// The discovery service behind DiscoveryManager (047's NetworkScanDiscoveryService) hands the host's device data
// provider to DeviceDataHelper.SetProvider.
[assembly: InternalsVisibleTo("FenveZa.Services.Discovery.DeviceDiscoveryService")]
