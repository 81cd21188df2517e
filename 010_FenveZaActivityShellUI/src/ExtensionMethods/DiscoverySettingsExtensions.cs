using FenveZa.Comms.Discovery;
using System.Linq;

namespace FenveZa.ActivityShell.UI.ExtensionMethods
{
	/// <summary>
	/// Collection of IP spefic re-usable logic can be applied to DiscoverySettings 
	/// objects
	/// </summary>
	public static class DiscoverySettingsExtensions
	{
		/// <summary>
        /// If the <see cref="DiscoverySettings"/> is "ScanEthernet" only, then 
        /// - copy settings to a DetailedDiscovery settings object
        /// - set <see cref="DiscoverySettings.IsSubnetScan"/> = true
        /// - return detailed settings
		/// Else, maintain whatever settings chosed for detailed discovery
		/// </summary>
		/// <param name="settings"><see cref="DiscoverySettings"/> from Quickstart Active Drive Discovery</param>
		/// <returns><see cref="DiscoverySettings"/> for detailed Active Drive Discovery</returns>
		public static DiscoverySettings TemplateDiscoverySettings(this DiscoverySettings settings)
		{
			// Only a quick scan that was an Ethernet subnet scan, without RTU or Bluetooth LE, is
			// narrowed; every other combination is passed through unchanged.
			if (settings.ScanEthernet && settings.IsSubnetScan && !settings.ScanRTU &&
                !settings.ScanBluetoothLE)
			{
				// Starts from the defaults rather than the quick-scan settings, so nothing else
				// from the quick scan carries over.
				DiscoverySettings detailedDiscoverySettings = DiscoverySettings.Default;
                detailedDiscoverySettings.IsSubnetScan = detailedDiscoverySettings.ScanEthernet = true;
				
				// set communication types for template discovery not to scan for in addition to any global filtering from options (Eg CIP)
                // this is to aviod timeouts and not retrieving all relevant information for comms type
                detailedDiscoverySettings.ScanTwinCATADS = detailedDiscoverySettings.ScanRTU = detailedDiscoverySettings.ScanBluetoothLE = false;

                return detailedDiscoverySettings;
			}

			// The same object comes back, so later edits by the caller also change the quick-scan
			// settings.
			return settings;
		}
	}
}
