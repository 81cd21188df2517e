namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// The plot a channel is shown on, as its view index (the first plot is 0).
    /// </summary>
    public enum ViewChannelGroup
    {
        One,
        Two
    }
}
