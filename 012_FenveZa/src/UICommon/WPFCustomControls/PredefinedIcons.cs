namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Icons held by PredefinedIconStore; each but None and the Ok/Cancel aliases (shown as Tick
    /// and Cross) is an image named after the value under Images/16x16 and Images/32x32.
    /// </summary>
    public enum PredefinedIcons
    {
        None,
        Ok,
        Cancel,
        Tick,
        Cross
    }
}
