using FenveZa.Common.Parameters.Values;
using FenveZa.Connection;
using FenveZa.Identification;

namespace FenveZa.Parameters.Values
{
    /// <summary>
    /// Serial, network or SD Card value provider
    /// </summary>
    public interface ICommsValueProvider : IValueProvider, IConnectionStatusInfo,
        ICommsNodeIdentification, IValueMonitorProvider, ICommsOperationsProvider
    {
        /// <summary>
        /// Separate provider for reading values without conversion.
        /// </summary>
        IValueProviderRawRead RawReadValueProvider { get; }
    }
}
