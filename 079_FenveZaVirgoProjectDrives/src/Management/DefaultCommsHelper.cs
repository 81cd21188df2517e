namespace FenveZa.Virgo.Project.Drives.Management
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text.RegularExpressions;

    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Services.Devices;
    using FenveZa.Services.Devices.Parameters;
    using FenveZa.Virgo.ProjectActivity.Drives.Management;
    using FenveZa.Virgo.ProjectActivity.Slots.Management;

    using NLog;

    /// <summary>
    /// The implementation of the <see cref="IDefaultCommsHelper"/>.
    /// </summary>
    [Export(typeof(IDefaultCommsHelper))]
    public class DefaultCommsHelper : IDefaultCommsHelper
    {
        /// <summary>
        /// Stores the default baud rate for devices that do not have parameters available.
        /// </summary>
        private const int DefaultBaudRateParameterNotAvailable = 115200;

        /// <summary>
        /// Used only to report classifiers the device manager cannot create.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stores the protocols that should be available to devices, regardless of the device statistics or slots
        /// in each device.
        /// </summary>
        private readonly Dictionary<int, Protocol?> _defaultClassifierProtocols = new Dictionary<int, Protocol?>();

        /// <summary>
        /// Stores the protocols that are available for a classifier, where a classifier may be device statistics information
        /// or an option module representation.
        /// </summary>
        private readonly Dictionary<int, IEnumerable<Protocol>> _classifierAvailableProtocols = new Dictionary<int, IEnumerable<Protocol>>();

        /// <summary>
        /// Stores the default baud rate for an option module by classifier.
        /// </summary>
        private readonly Dictionary<int, int> _defaultBaudRates = new Dictionary<int, int>();

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        [Import]
        private IDeviceManager _deviceManager;

        /// <summary>
        /// Gets the slot inspector.
        /// </summary>
        [Import]
        private ISlotInspector _slotInspector;

        /// <summary>
        /// Initialises a new instance of the <see cref="DefaultCommsHelper"/> class.
        /// </summary>
        public DefaultCommsHelper()
        {
        }

        /// <summary>
        /// Gets an enumerable collection of the protocols supported by the device.
        /// </summary>
        /// <param name="device">The device to obtain the supported protocols for.</param>
        /// <returns>A collection of protocols supported by the device or null if the device is null.</returns>
        /// <throws cref="System.NotSupportedException">Some devices are not common protocol devices and therefore do not support
        /// the protocols returned by this method.</throws>
        public IEnumerable<Protocol> SupportedProtocols(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            // Only drive classifiers are accepted here, because the protocol list depends on the
            // host drive's slots.
            if (device.Classifier.DeviceType != DeviceType.Drive)
            {
                throw new System.NotSupportedException("Only drive classifier are supported for Protocol Checking as this is dependant on the host drive");
            }

            int productIdent = GetProductIdent(device.Classifier);
            // A cache miss fills all three caches at once for this product ident.
            if (!_classifierAvailableProtocols.ContainsKey(productIdent))
            {
                CacheRequiredValues(device);
            }
            
            IEnumerable<Protocol> supportedProtocols;
            // A lookup can still miss after caching when the device manager could not create a
            // device from the classifier.
            if (!_classifierAvailableProtocols.TryGetValue(productIdent, out supportedProtocols))
            {
                return null;
            }

            return supportedProtocols;
        }

        /// <summary>
        /// Gets an enumerable collection of the protocols supported by the device.
        /// </summary>
        /// <param name="driveClassifier">The device classifier to obtain the supported protocols for.</param>
        /// <returns>A collection of protocols supported by the device or null if the classifier is null.</returns>
        /// <throws cref="System.NotSupportedException">Some devices are not common protocol devices and therefore do not support
        /// the protocols returned by this method.</throws>
        public IEnumerable<Protocol> SupportedProtocols(IClassifier driveClassifier)
        {
            if (driveClassifier == null)
            {
                return null;
            }

            if (driveClassifier.DeviceType != DeviceType.Drive)
            {
                throw new System.NotSupportedException("Only drive classifier are supported for Protocol Checking as this is dependant on the host drive");
            }

            int productIdent = GetProductIdent(driveClassifier);
            if (!_classifierAvailableProtocols.ContainsKey(productIdent))
            {
                CacheRequiredValues(driveClassifier);
            }
            
            IEnumerable<Protocol> supportedProtocols;
            if (!_classifierAvailableProtocols.TryGetValue(productIdent, out supportedProtocols))
            {
                return null;
            }

            return supportedProtocols;
        }

        /// <summary>
        /// Gets a device's default protocol.
        /// </summary>
        /// <param name="device">The device this operation relates to.</param>
        /// <returns>The devices default Protocol or null if the device is null.</returns>
        public Protocol? GetDefaultProtocol(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            int productIdent = GetProductIdent(device.Classifier);
            // Default protocols have no device-type check, unlike the supported protocol queries.
            if (!_defaultClassifierProtocols.ContainsKey(productIdent))
            {
                CacheRequiredValues(device);
            }

            Protocol? defaultProtocol;
            if (!_defaultClassifierProtocols.TryGetValue(productIdent, out defaultProtocol))
            {
                return null;
            }

            return defaultProtocol;
        }

        /// <summary>
        /// Gets a device's default protocol.
        /// </summary>
        /// <param name="driveClassifier">The device classifier this operation relates to.</param>
        /// <returns>The devices default Protocol or null if the classifier is null.</returns>
        public Protocol? GetDefaultProtocol(IClassifier driveClassifier)
        {
            if (driveClassifier == null)
            {
                return null;
            }

            int productIdent = GetProductIdent(driveClassifier);
            if (!_defaultClassifierProtocols.ContainsKey(productIdent))
            {
                CacheRequiredValues(driveClassifier);
            }

            Protocol? defaultProtocol;
            if (!_defaultClassifierProtocols.TryGetValue(productIdent, out defaultProtocol))
            {
                return null;
            }

            return defaultProtocol;
        }

        /// <summary>
        /// Gets a device's default Baud Rate. Baud rates are relevant to Twin-Cat.
        /// </summary>
        /// <param name="driveClassifier">The device classifier this operation relates to.</param>
        /// <returns>the device's default Baud Rate or -1 if the classifier is null.</returns>
        public int GetDefaultBaudRate(IClassifier driveClassifier)
        {
            if (driveClassifier == null)
            {
                return -1;
            }

            int productIdent = GetProductIdent(driveClassifier);
            if (!_defaultBaudRates.ContainsKey(productIdent))
            {
                CacheRequiredValues(driveClassifier);
            }

            int defaultBaudRate;
            // A miss means either no device could be created or the drive has no readable
            // SerialBaudRate parameter, so 115200 is returned.
            if (!_defaultBaudRates.TryGetValue(productIdent, out defaultBaudRate))
            {
                return DefaultBaudRateParameterNotAvailable;
            }
 
            return defaultBaudRate;
        }
         
        /// <summary>
        /// Gets a device's default Baud Rate. Baud rates are relevant to Twin-Cat.
        /// </summary>
        /// <param name="device">The device this operation relates to.</param>
        /// <returns>the device's default Baud Rate or -1 if the device is null.</returns>
        public int GetDefaultBaudRate(IDevice device)
        {
            if (device == null)
            {
                return -1;
            }

            int productIdent = GetProductIdent(device.Classifier);
            if (!_defaultBaudRates.ContainsKey(productIdent))
            {
                CacheRequiredValues(device);
            }

            int defaultBaudRate;
            if (!_defaultBaudRates.TryGetValue(productIdent, out defaultBaudRate))
            {
                return DefaultBaudRateParameterNotAvailable;
            }

            return defaultBaudRate;
        }

        /// <summary>
        /// Caches the values required for individual queries using this class.
        /// </summary>
        /// <param name="device">The device being interrogated.</param>
        private void CacheRequiredValues(IDevice device)
        {
            // Each cache is filled only when its key is absent, so calling this again for a cached
            // ident never throws on Add.
            int productIdent = GetProductIdent(device.Classifier);

            if (!_defaultClassifierProtocols.ContainsKey(productIdent))
            {
                // An internal Ethernet slot makes IPAddress the default; otherwise Modbus.
                Protocol defaultProtocol = _slotInspector.GetInternalEthernetSlot(device) != null
                    ? Protocol.IPAddress : Protocol.Modbus;
                _defaultClassifierProtocols.Add(productIdent, defaultProtocol);
            }

            if (!_classifierAvailableProtocols.ContainsKey(productIdent))
            {
                var availableProtocols = new List<Protocol>();

                // Modbus is always offered, whatever the product or slots.
                availableProtocols.Add(Protocol.Modbus);

                // Bluetooth is offered for every family except Digitax.
                if (!Products.IsOneOf(device.Classifier, Products.DigitaxHDDrives))
                {
                    availableProtocols.Add(Protocol.BluetoothProtocol);
                }

                // IP and TwinCAT ADS are offered only when the device reports at least one slot;
                // null slots count as none.
                if (device.Slots?.Any() ?? false)
                {
                    availableProtocols.Add(Protocol.IPAddress);
                    availableProtocols.Add(Protocol.TwinCATAds);
                }

                _classifierAvailableProtocols.Add(productIdent, availableProtocols);
            }

            if (!_defaultBaudRates.ContainsKey(productIdent))
            {
                IParameter baudrateParameter = device.Parameter("SerialBaudRate");
                if (baudrateParameter != null)
                {
                    int defaultRate;
                    // Keeps only the digits of the caption, so "115200 Baud" gives 115200; a
                    // caption with no digits, or too many to fit an int, leaves the rate uncached.
                    if (int.TryParse(Regex.Replace(baudrateParameter.MnemonicCaption, "[^0-9]", ""), out defaultRate))
                    {
                        _defaultBaudRates.Add(productIdent, defaultRate);
                    }
                }
            }
        }

        /// <summary>
        /// Caches the values required for individual queries using this class.
        /// </summary>
        /// <param name="driveClassifier">The device classifier being interrogated.</param>
        private void CacheRequiredValues(IClassifier driveClassifier)
        {
            // A temporary basic device is built only to read the slots and parameters behind the
            // classifier.
            IDevice device = _deviceManager.CreateBasicDevice(driveClassifier);
            if (device == null)
            {
                Logger.Error($"Classifier {driveClassifier} could not be created by device manager.");
                return;
            }
            CacheRequiredValues(device);
            // Skipped if caching throws, so an exception leaves the temporary device undisposed.
            device.Dispose();
        }

        /// <summary>
        /// Gets an integer representing the product ident value from an <see cref="IClassifier"/>.
        /// </summary>
        /// <param name="classifier">The device classifier being interrogated.</param>
        /// <returns>An integer representing the Product ident for the device classifier.</returns>
        /// <remarks>Some classifiers will be available as both a standard drive and a comms module (Digitax ST). These need to be
        /// differentiated.</remarks>
        private int GetProductIdent(IClassifier classifier)
        {
            // Family fills the upper 16 bits and product the lower, so family 2 and product 5 give
            // 0x20005 (131077); product values wider than 16 bits would collide with the family
            // bits.
            return (classifier.Family.Value << 16) | classifier.Product.Value;
        }
    }
}
