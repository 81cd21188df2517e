namespace FenveZa.CommsServer
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// ECMP header options identifiers.
    /// </summary>
    public enum HeaderOptionIdentifier : byte
    {
        /// <summary>
        /// Terminator is zero and has zero length, so it ends an options list as a single byte.
        /// </summary>
        Terminator = 0,
        Dummy = 1,
        ProcessAt = 2,
        RouteToTarget = 3,
        BlackChannelHeader = 4
    }

    /// <summary>
    /// ECMP header option lengths
    /// </summary>
    internal enum HeaderOptionLength
    {
        /// <summary>
        /// Must stay aligned by name with HeaderOptionIdentifier; each value is the payload length
        /// in bytes that follows the identifier.
        /// </summary>
        Terminator = 0,
        Dummy = 0,
        ProcessAt = 8,
        RouteToTarget = 1,
        BlackChannelHeader = 88
    }
}
