/*
 * Holds scanner display flags and an optional settings-edit handler, which
 * GetExternalEditSettingsHandler returns as the event's current delegate, or null with no
 * subscribers.
 */
using System;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    public class NetworkScannerExtendedConfig : INetworkScannerExtendedConfig
    {
        public event EventHandler<EditDiscoverySettingsEventArg> OnEditSettingsExt;

        public bool ShowCachedDevices { get; set; }

        public bool ShowDetailsOnFirstDiscovered { get; set; }

        public EventHandler<EditDiscoverySettingsEventArg> GetExternalEditSettingsHandler => OnEditSettingsExt;
    }
}
