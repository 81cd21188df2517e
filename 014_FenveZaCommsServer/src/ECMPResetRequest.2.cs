using ResetType = FenveZa.Connection.ResetType;
namespace FenveZa.CommsServer
{
    /// <summary>
    /// Resets or reinitialises a network.
    /// The possible reset types are defined in rs232_sl_esp_api.h
    /// </summary>

    public class ECMPResetRequest : ECMPUserRequest
    {
        /// <summary>
        /// what type of reset
        /// </summary>
        public ResetType ResetType { get; set; }

        public ECMPResetRequest() : base()
        {
            // A reset request with no arguments defaults to a full reset.
            ResetType = ResetType.Full;
        }

        public ECMPResetRequest(ResetType resetType)
        {
            ResetType = resetType;
        }
    }
}
