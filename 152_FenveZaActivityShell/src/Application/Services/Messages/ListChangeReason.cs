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
            Reset
        }
}
