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
        Small = Compact,
        // Names the extensions' view infos (017) and the media card view (164) use for the standard header.
        AutoSize = Normal,
        System = Normal,
        // The parameter listings view (088).
        Default = Normal,
        // The drive dashboards (094) show their own tabs, so the host shows no header.
        NonTabbed = None
    }
}
