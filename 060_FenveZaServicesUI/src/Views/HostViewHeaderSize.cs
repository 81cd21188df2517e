namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Size of the header a host draws above a view; None hides it.
    /// </summary>
    public enum HostViewHeaderSize
    {
        Normal,
        Compact,
        None,
        // Name 091's parameter compare view info uses.
        Small = Compact
    }
}
