/*
 * Holds what an interrogate request asks for: an item type plus the list of item codes that
 * ECMPInterrogateMessageRequest writes out.
 */
namespace FenveZa.CommsServer
{
    public class ECMPInterrogateRequest : ECMPUserRequest
    {
        #region Public Properties

        public InterrogateItemType ItemType { get; private set; }

        public byte[] ItemCodes { get; private set; }

        #endregion Public Properties

        #region Public Constructors

        public ECMPInterrogateRequest(InterrogateItemType type, byte[] itemCodes)
        {
            ItemType = type;
            // Only the array reference is kept, so later changes to the caller's array appear in
            // the bytes sent.
            ItemCodes = itemCodes;
        }
        #endregion Public Constructors
    }
}
