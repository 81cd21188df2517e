namespace FenveZa.Services.Devices.Connections
{
    using System.Collections.Generic;

    /// <summary>
    /// Extra connection details, kept as string keys mapped to string values.
    /// </summary>
    public interface IConnectionAdditionalInfo
    {
        /// <summary>
        /// Gets the additional information from connection.
        /// </summary>
        IDictionary<string, string> AdditionalInfo { get; }
    }
}
