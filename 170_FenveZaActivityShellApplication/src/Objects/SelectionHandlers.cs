namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Handler for a selection that has changed.
    /// </summary>
    public delegate void SelectionChangedHandler(object sender, SelectionChangedArgs args);

    /// <summary>
    /// Handler for a selection that is about to change.
    /// </summary>
    public delegate void SelectionChangingHandler(object sender, SelectionChangingArgs args);

    /// <summary>
    /// Handler for a selection provider that has changed.
    /// </summary>
    public delegate void SelectionProviderChangedHandler(object sender, SelectionProviderChangedEventArgs args);

    /// <summary>
    /// Handler for a selection provider that is about to change.
    /// </summary>
    public delegate void SelectionProviderChangingHandler(object sender, SelectionProviderChangingEventArgs args);
}
