namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Tells listeners whether to append one item, append several, or rebuild their whole view
    /// after a Reset.
    /// </summary>
    public enum ListChangeReason
        {
            ItemAdded,
            MultipleItemsAdded,
            Reset,
            /// <summary>The message service's names: one message added, a category cleared.</summary>
            Added = ItemAdded,
            Cleared = Reset
        }
}
