namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Reason why a message or category list has changed.
    /// </summary>
    public enum ListChangeReason
    {
        /// <summary>
        /// Explicit values keep the stored and compared numbers stable if members are reordered.
        /// </summary>
        ItemAdded = 0,
        MultipleItemsAdded = 1,
        Reset = 2,
    }
}
