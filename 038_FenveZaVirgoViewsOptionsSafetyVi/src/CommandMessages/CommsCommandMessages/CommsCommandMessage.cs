namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.CommsCommandMessages
{
    /// <summary>
    /// The base class for a client-to-server comms command message.
    /// </summary>
    internal abstract class CommsCommandMessage
    {
        #region Internal Methods

        /// <summary>
        /// Serialises the message into the bytes sent to the device.
        /// </summary>
        internal abstract byte[] CreateBytes();

        #endregion
    }
}
