using System;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Rescan starts as true, so a handler that does nothing still leads to a rescan unless it
    /// clears the flag.
    /// </summary>
    public class EditDiscoverySettingsEventArg : EventArgs
    {
        public EditDiscoverySettingsEventArg(DiscoverySettings settings)
        {
            Settings = settings;
            // Defaults to rescanning after the edit; Cancel starts as false.
            Rescan = true;
        }

        /// <summary>
        /// The current discovery settings
        /// </summary>
        public DiscoverySettings Settings { get; set; }

        /// <summary>
        /// Set this to true on return to initiate a rescan as soon as the event handler returns
        /// </summary>
        public bool Rescan { get; set; }

        /// <summary>
        /// The user has cancelled the change, do not apply
        /// </summary>
        public bool Cancel { get; set; }

    }
}
