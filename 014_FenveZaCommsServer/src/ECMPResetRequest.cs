/*
 * Holds the reset kind for a reset request and encodes it as a one-byte payload through ToBytes.
 */
namespace FenveZa.CommsServer
{
    public class ECMPResetRequest
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ECMPResetRequest(ResetType resetType)
        {
            ResetType = resetType;
        }

        #endregion

        #region Properties

        public ResetType ResetType { get; private set; }

        #endregion

        #region Public Methods

        public byte[] ToBytes()
        {

            //ResetType 1 byte
           
            int payloadLength = 1;
            byte[] payload = new byte[payloadLength];
            int index=0;

            // Only the low eight bits of the ResetType value reach the payload, which is exactly
            // one byte long.
            payload[index++] =	(byte)ResetType;

            return payload;
        }

        #endregion

    }
}
