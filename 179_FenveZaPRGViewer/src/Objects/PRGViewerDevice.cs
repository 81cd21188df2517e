using FenveZa.Devices;

namespace FenveZa.PRG_Viewer.Objects
{
    /// <summary>
    /// A device entry in the navigation list, identified only by its classifier; the name, type,
    /// versioned flag and list-only flag play no part in equality.
    /// </summary>
    public class PRGViewerDevice : DeviceListItem
    {
        public override string Name { get; }
        public bool IsVersioned { get; }

        public IClassifier Classifier { get; }
        /// <summary>
        /// Family and Product read through the classifier on every access, so a null classifier
        /// makes both throw.
        /// </summary>
        public int Family { get => Classifier.Family.Value; }
        public int Product { get => Classifier.Product.Value; }
        public bool IsListOnly { get; private set; }

        /// <summary>
        /// Constructor defining a location for a list of available devices in the navigation panel.
        /// 
        /// This constructor uses an existing <see cref="IClassifier"/> and the latest device name known for it.
        /// </summary>
        /// <param name="classifier">Classifier containing current Family/Product ID for a device</param>
        /// <param name="type">Device type</param>
        public PRGViewerDevice(IClassifier classifier, DeviceType? type = null) : this(classifier, DeviceHelper.GetLatestDeviceName(classifier), type, false) { }

        /// <summary>
        /// Constructor defining a location for a list of available devices in the navigation panel.
        /// 
        /// This constructor uses an existing <see cref="IClassifier"/> and a given device name.
        /// </summary>
        /// <param name="classifier">IClassifier containing current Family/Product ID for a device</param>
        /// <param name="pRGDeviceName">Device name shown to the user</param>
        /// <param name="type">Device type</param>
        /// <param name="isVersioned">Versioned state - this state cannot be determined from classifier</param>
        public PRGViewerDevice(IClassifier classifier, string pRGDeviceName, DeviceType? type = null, bool isVersioned = false)
        {
            // An explicit type wins; otherwise the type is derived from the classifier, which must
            // then be usable by DeviceHelper.
            Type = type ?? DeviceHelper.GetDeviceType(classifier);
            Classifier = classifier;
            Name = pRGDeviceName;
            IsVersioned = isVersioned;
        }

        public static PRGViewerDevice ListOnlyPRGViewerDevice(string name)
        {
            // The classifier built from -1 values marks an entry that is only shown in the list.
            // All such entries compare equal to each other whatever their names.
            return new PRGViewerDevice(new FenveZa.Devices.Implementation.Classifier(-1, -1, -1), name) { IsListOnly = true };
        }

        // Only compare classifier for equality
        public override bool Equals(object obj)
        {
            // Entries with different names or types are still equal when their classifiers match,
            // so collections keep only one of them.
            return obj is PRGViewerDevice device && Classifier.Equals(device.Classifier);
        }

        public override int GetHashCode()
        {
            // Built from the classifier alone so the hash agrees with Equals.
            return 1310588756 + System.Collections.Generic.EqualityComparer<IClassifier>.Default.GetHashCode(Classifier);
        }
    }
}
