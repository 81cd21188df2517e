using System;
using System.Linq;
using System.ServiceModel;
using FenveZa.DatabaseServices;
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Builds client devices over the database service. The service endpoint is the client
    /// endpoint of the IDatabase contract in the application's configuration.
    /// </summary>
    public class DeviceProvider : IDeviceProvider
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private static DeviceProvider _deviceProvider;

        private readonly DatabaseCache _cache;

        internal DeviceProvider(IDatabase database)
        {
            _cache = new DatabaseCache(database, Guid.NewGuid().ToString());
            PluginsManager = new PluginsManager();
        }

        internal PluginsManager PluginsManager { get; private set; }

        /// <summary>
        /// The shared provider; null when the service endpoint cannot be set up.
        /// </summary>
        public static IDeviceProvider GetDeviceProvider()
        {
            if (_deviceProvider == null)
            {
                try
                {
                    _deviceProvider = new DeviceProvider(new ChannelFactory<IDatabase>("*").CreateChannel());
                }
                catch (Exception e)
                {
                    Log.Error(e, "Database service endpoint not available");
                }
            }
            return _deviceProvider;
        }

        /// <summary>
        /// A device for a version classifier of the database; null when the database has no such
        /// version.
        /// </summary>
        public IDevice GetDevice(IClassifier classifier)
        {
            var version = classifier as Classifier ?? _cache.Versions().FirstOrDefault(v => v.Equals(classifier));
            if (version == null)
            {
                Log.Warn("No database device for " + classifier);
                return null;
            }
            return new Device(_cache, version, PluginsManager);
        }

        /// <summary>
        /// A device for the classifier of a parameter file, taking its values from the file.
        /// </summary>
        public IDevice GetDevice(IParameterFile parameterFile)
        {
            var device = GetDevice(parameterFile.Classifier);
            if (device != null)
            {
                device.OpenValueProvider(parameterFile);
            }
            return device;
        }
    }
}
