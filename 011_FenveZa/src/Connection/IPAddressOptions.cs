namespace FenveZa.Connection
{
    /// <summary>
    /// Option slots for <see cref="CommsAddress.CreateIPAddressWithOption(string, int)"/>.
    /// </summary>
    public static class IPAddressOptions
    {
        /// <summary>
        /// The drive itself, not an option module.
        /// </summary>
        public const int NO_IPADDRESSOPTION = 0;
    }
}
