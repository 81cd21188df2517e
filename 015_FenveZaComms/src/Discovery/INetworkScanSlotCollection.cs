using System.Collections.Generic;
using System.Collections.Specialized;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// The slots of a scanned drive, internal slot included, in slot order.
    /// </summary>
    public interface INetworkScanSlotCollection : IList<INetworkScanSlot>, INotifyCollectionChanged
    {
    }
}
