using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Diagnostics.Troubleshooter
{
    /// <summary>
    /// Represents a Troubleshooter result
    /// </summary>
    public interface ITroubleshooterResult
    {
        /// <summary>
        /// Gets the info summary
        /// </summary>
        string Summary { get; }
    }
}
