using FenveZa.Connection;
using JetBrains.Annotations;

namespace FenveZa.Connect.Extensions.Impl {
    /// <summary>
    /// Struct that implements <see cref="IConnectionSettings"/> interface which returns the connection settings objects.
    /// </summary>
    public struct ConnectionSettings : IConnectionSettings {
        private readonly IConnectionSettingsProvider _settings;

        /// <summary>
        /// A default-constructed struct has a null provider, so every property must tolerate it.
        /// </summary>
        internal ConnectionSettings(IConnectionSettingsProvider provider) {
            _settings = provider;
        }

        [CanBeNull]
        public CommsAddress Address => _settings?.Settings?.Address;

        /// <summary>
        /// With no provider or no settings object, the port falls back to 1 and the baud rate below
        /// to 19200.
        /// </summary>
        public int ComPort => _settings?.Settings?.ComPort ?? 1;

        public int BaudRate => _settings?.Settings?.BaudRate ?? 19200;
    }
}
