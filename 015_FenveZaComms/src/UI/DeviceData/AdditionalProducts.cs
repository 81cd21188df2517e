namespace FenveZa.Comms.UI.DeviceData
{
    /// <summary>
    /// Additional hardware product family IDs.
    /// </summary>
    public static class AdditionalProducts
    {
        /// <summary>
        /// Value defining drive type Unidrive M608
        /// </summary>
        public const int UnidriveM608 = 29;
    }
}
