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
    }
}
