namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    /// <summary>
    /// Display format for the value string
    /// </summary>
    public enum DisplayFormat
    {
        /// <summary>
        /// Default integer value to decimal
        /// </summary>
        IntegerDecimal,

        /// <summary>
        /// Displays integer as a hex string
        /// </summary>
        HexString,

        /// <summary>
        /// Displays integer as a binary string
        /// </summary>
        BinaryString,

        /// <summary>
        /// For the error code and timestamp, displayed as e.g. 0x2301 (00:01:23)
        /// </summary>
        ErrorAndTime,

        /// <summary>
        /// EtherCAT mode of operation
        /// </summary>
        ModeOfOperation
    }
}
