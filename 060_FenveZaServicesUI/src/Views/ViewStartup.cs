namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Whether a view opens on startup: never, always, or by choice.
    /// </summary>
    public enum ViewStartup
    {
        Never,
        Always,
        Optional,
        /// <summary>The view a device opens first (086 InitialViewHelper).</summary>
        InitialView,
        // Names 091 (parameter compare, opened by its commands) and 090 (reference guide of a configured device) use.
        OnDemand = Optional,
        ConfiguredDevice = Optional,
        // The name the block diagrams view (087) uses: opened by the user.
        Manual = Optional,
        // The scope view (FenveZa.Virgo.UI.Views.Scope) is never opened at start.
        DoNotStart = Never
    }
}
