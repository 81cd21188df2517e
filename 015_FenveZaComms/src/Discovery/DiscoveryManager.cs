using FenveZa.Core;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// Static access to the host's discovery service. The engine is the <see cref="IDiscoveryService"/>
    /// the host composes (the device discovery service exports it); it is looked up on first use.
    /// </summary>
    public static class DiscoveryManager
    {
        private static IDiscoveryService _discoveryService;

        /// <summary>
        /// The discovery service, or null while the host has composed none.
        /// </summary>
        public static IDiscoveryService DiscoveryService
        {
            get { return _discoveryService ?? (_discoveryService = IoC.TryGetInstance<IDiscoveryService>()); }
        }

        /// <summary>
        /// Loads the default discovery settings from the given file; later saves of the defaults go there.
        /// </summary>
        public static void SetDiscoverySettingsFile(string file)
        {
            DiscoverySettings.LoadDefaults(file);
        }
    }
}
