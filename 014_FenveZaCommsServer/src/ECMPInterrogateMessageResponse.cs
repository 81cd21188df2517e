/*
 * Parses an interrogate reply. The reply holds a type byte and an item count, then a pair of bytes
 * per item: the item code and its support code. The result is wrapped in an
 * ECMPInterrogateResponse.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPInterrogateMessageResponse : ECMPMessageResponseBase
    {
        public ECMPInterrogateResponse Response { get; private set; }

        public ECMPInterrogateMessageResponse(ECMPInterrogateResponse response)
        {
            Response = response;
        }

        public static ECMPInterrogateMessageResponse CreateFrom(byte[] frame, int from, int length)
        {
            InterrogateItemType type = (InterrogateItemType)frame[from++];
            byte noOfItems = frame[from++];
            // ItemSupport is a struct, so each array slot is already a zeroed value that can be
            // filled in place through items[itemIdx].
            ECMPInterrogateResponse.ItemSupport[] items = new ECMPInterrogateResponse.ItemSupport[noOfItems];
            // A count of 0 reads nothing more. A frame shorter than 2 + 2 × count bytes after from
            // throws IndexOutOfRangeException.
            for (byte itemIdx = 0; itemIdx < noOfItems; itemIdx++)
            {
                items[itemIdx].ItemCode = frame[from++];
                items[itemIdx].SupportCode = frame[from++];
            }

            return new ECMPInterrogateMessageResponse(new ECMPInterrogateResponse(type, items));
        }
    }
}
