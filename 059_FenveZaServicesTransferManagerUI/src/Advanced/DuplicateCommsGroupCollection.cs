/*
 * Keys comms groups by address description for lookup by that string; adding a duplicate
 * description throws.
 */
using System.Collections.ObjectModel;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    internal class DuplicateCommsGroupCollection : KeyedCollection<string, DuplicateCommsGroup>
    {
        protected override string GetKeyForItem(DuplicateCommsGroup item)
        {
            return item.CommsAddressDescription;
        }
    }
}
