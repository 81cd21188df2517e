/*
 * Result of an interrogate request: the item type echoed back plus one code/support pair per item,
 * in reply order.
 */
namespace FenveZa.CommsServer
{
    public class ECMPInterrogateResponse : ECMPUserResponse
    {
        #region Public Properties

        /// <summary>
        /// The constructor does not set this; it is null until assigned.
        /// </summary>
        public ECMPInterrogateRequest Request { get; set; }

        public InterrogateItemType ItemType { get; private set; }

        public ItemSupport[] Items { get; private set; }
        #endregion Public Properties

        #region Public Constructors

        public ECMPInterrogateResponse(InterrogateItemType itemType, ItemSupport[] itemsSupport)
        {
            ItemType = itemType;
            Items = itemsSupport;
        }
        #endregion Public Constructors

        #region Public Structs

        /// <summary>
        /// A value type that pairs an item code with the support code returned for it. Copies taken
        /// from Items do not change the array.
        /// </summary>
        public struct ItemSupport
        {
            #region Public Fields

            public byte ItemCode;
            public byte SupportCode;
            #endregion Public Fields
        }
        #endregion Public Structs
    }
}
