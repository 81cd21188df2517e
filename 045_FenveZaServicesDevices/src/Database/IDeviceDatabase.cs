namespace FenveZa.Services.Devices.Database
{
    using FenveZa.Devices;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Media;

    /// <summary>
    /// Catalogue of supported drive models and their images; it raises PropertyChanged, so bindings
    /// can follow IsLoaded and the other properties as they change.
    /// </summary>
    public interface IDeviceDatabase : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is loaded; otherwise, <c>false</c>.
        /// </value>
        bool IsLoaded { get; }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the version of the database.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        string Version { get; }

        /// <summary>
        /// Gets the device provider.
        /// </summary>
        IDeviceProvider DeviceProvider { get; }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <value>
        /// The devices.
        /// </value>
        IEnumerable<IClassifier> Devices { get; }

        /// <summary>
        /// Determines whether the specified classifier is supported.
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        bool IsClassifierSupported(IClassifier classifier);

        /// <summary>
        /// Creates an anonymous device.
        /// </summary>
        /// <returns></returns>
        IDrive CreateAnonymousDrive();

        /// <summary>
        /// Creates a basic device which includes category groupings and the motor and control board parameter.
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns></returns>
        IDevice CreateBasicDevice(IClassifier classifier);

        /// <summary>
        /// Creates a virtual drive based on the given device classifier.
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        IDrive CreateFullDrive(IClassifier classifier);

        /// <summary>
        /// Determines whether product and derivative id is supported, and returns the best candidate
        /// </summary>
        /// <param name="productID">The product id.</param>
        /// <param name="derivativeID">The derivative id.</param>
        /// <returns></returns>
        IClassifier IsProductDerivativeSupported(int productID, int derivativeID);

        /// <summary>
        /// Reloads this instance.
        /// If install is running, this method will return the existing device collection.
        /// </summary>
        void Reload();

        /// <summary>
        /// Reloads this manager asynchronously.
        /// If install is running, this method will return the existing device collection.
        /// </summary>
        /// <returns>A task.</returns>
        Task<bool> ReloadAsync();

        /// <summary>
        /// Gets the image for the supplied classifier.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="imageType">Type of the image.</param>
        ImageSource GetImage(IDevice device, DeviceImageType imageType);

        /// <summary>
        /// Gets the image from database using specified URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        ImageSource GetImage(System.Uri uri);
    }
}
