namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// Provides the metadata describing a device extension.
    /// </summary>
    public interface IDeviceExtensionMetadata
    {
        /// <summary>
        /// Gets the name of the extension.
        /// </summary>
        string Name { get; }
    }
}
