namespace FenveZa.Services.Devices.Connections
{
    using FenveZa.Connection;

    /// <summary>
    /// Keys of the extra connection details a connection keeps (<see cref="IConnectionAdditionalInfo"/>).
    /// </summary>
    public static class AdditionInfoKeys
    {
        private const string NetworkNodeName = "NetworkNodeName";

        /// <summary>
        /// Keeps the name the drive has on its network (e.g. the TwinCAT master's name for it) with the connection.
        /// </summary>
        public static void SetNetworkNodeName(IConnection connection, string name)
        {
            if (connection is IConnectionAdditionalInfo info)
            {
                info.AdditionalInfo[NetworkNodeName] = name;
            }
        }

        /// <summary>
        /// The name kept by SetNetworkNodeName; empty when the connection keeps none.
        /// </summary>
        public static string GetNetworkNodeName(IConnection connection)
        {
            return GetNetworkNodeName(connection as IConnectionAdditionalInfo);
        }

        public static string GetNetworkNodeName(IConnectionAdditionalInfo info)
        {
            return info != null && info.AdditionalInfo.TryGetValue(NetworkNodeName, out var name) ? name : string.Empty;
        }
    }
}
