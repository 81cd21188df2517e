using FenveZa.Parameters.Values;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// The value statuses a CMP read gives when the link itself failed: the port could not be
    /// used, or the connection could not be made.
    /// </summary>
    internal static class CMPStatus
    {
        public const ValueStatus T_CONNECTION_PORT = ValueStatus.PortNotAvailable;

        public const ValueStatus T_CONNECTION_CREATE = ValueStatus.CannotOpenConnection;
    }
}
