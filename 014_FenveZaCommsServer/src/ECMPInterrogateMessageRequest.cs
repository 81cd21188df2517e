/*
 * Serialises an interrogate request as the item type byte, a count byte, and then each item code
 * in order. It is sent under REQ_INTERROGATE_MESSAGE_ID.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPInterrogateMessageRequest : ECMPMessageRequestBase
    {
        public ECMPInterrogateRequest Request { get; set; }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_INTERROGATE_MESSAGE_ID;
        }

        public ECMPInterrogateMessageRequest(ECMPInterrogateRequest request)
        {
            Request = request;
        }

        internal override byte[] ToBytes()
        {
            // Example: item codes {3, 7} give [type, 2, 3, 7], so the array length is always two
            // more than the number of codes.
            byte[] bytes = new byte[2 + Request.ItemCodes.Length];
            bytes[0] = (byte)Request.ItemType;
            bytes[1] = (byte)Request.ItemCodes.Length;
            for (int i = 0; i < Request.ItemCodes.Length; i++)
            {
                bytes[i + 2] = Request.ItemCodes[i];
            }
            return bytes;
        }
    }
}
