namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Exposes the identifier of an exported feature as a string rather than as a Guid.
    /// </summary>
    public interface IExportFeatureAttribute
    {
        /// <summary>
        /// Gets the GUID string.
        /// </summary>
        /// <value>
        /// The GUID string.
        /// </value>
        string GuidString { get; }
    }
}
