using System;

namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Interface to enable external tools to configure different network tools 
    /// e.g. visibility of settings etc.
    /// </summary>
    public interface INetworkScannerExtendedConfig
    {
        /// <summary>
        /// Event handler to hand back results to outer tool
        /// </summary>
        event EventHandler<EditDiscoverySettingsEventArg> OnEditSettingsExt;

        /// <summary>
        /// show devices at settings change e.g. by external tool
        /// </summary>
        bool ShowCachedDevices { get; set; }

        /// <summary>
        /// Show details of the first discovered device e.g. if there is only one
        /// </summary>
        bool ShowDetailsOnFirstDiscovered { get; set; }

        /// <summary>
        /// Property to access external settings handler
        /// </summary>
        EventHandler<EditDiscoverySettingsEventArg> GetExternalEditSettingsHandler { get; }
    }
}
