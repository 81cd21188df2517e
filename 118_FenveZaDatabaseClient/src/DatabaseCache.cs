using System.Collections.Generic;
using System.Linq;
using FenveZa.DatabaseServices;
using FenveZa.Devices;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The client's connection to the database service, with what the devices of one client share:
    /// the classifiers of all option devices, read once.
    /// </summary>
    internal class DatabaseCache
    {
        private List<IClassifier> _optionsDevices;

        internal DatabaseCache(IDatabase database, string clientId)
        {
            Database = database;
            ClientId = clientId;
        }

        internal IDatabase Database { get; private set; }

        internal string ClientId { get; private set; }

        /// <summary>
        /// Every version of every product the database lists as an option device.
        /// </summary>
        internal IEnumerable<IClassifier> OptionsDevices
        {
            get
            {
                if (_optionsDevices == null)
                {
                    _optionsDevices = Versions().Where(v => v.DeviceType == DeviceType.Option).Cast<IClassifier>().ToList();
                }
                return _optionsDevices;
            }
        }

        /// <summary>
        /// The version classifiers of all families and products.
        /// </summary>
        internal IEnumerable<Classifier> Versions()
        {
            return Database.GetFamilies(ClientId)
                .SelectMany(family => Database.GetProducts(ClientId, family))
                .SelectMany(product => Database.GetVersions(ClientId, product));
        }
    }
}
