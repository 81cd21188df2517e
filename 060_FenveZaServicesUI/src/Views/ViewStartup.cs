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
        DoNotStart = Never,
        // The parameter listings view (088) opens with its device.
        Automatic = Always,
        // Names the GT8 ramps (104), threshold detector (110) and motorised pot (131) views use: not opened at start.
        DoNotShow = Never,
        PreventAutoStartup = Never,
        Off = Never,
        // The GT8 input/output view (144) takes the usual choice: opened by the user.
        // The GT8 elevator tuning view (122) is not opened at start.
        DoNotAutoStart = Never,
        Default = Optional,
        // Names 101 (LogicFunction) uses.
        StartOnViewSelection = Optional,
        // The GT8 simulated encoder output view (140) opens in a tab when the user asks for it.
        Tab = Optional,
        // The GT8 motor setup view (166) is not opened at start.
        DoNotOpen = Never,
        // The GT8 feedback view (107) is opened by the user.
        NotRequired = Optional,
        // The project workspace (083) opens the whole-project views marked VISIBLE or CURSOR (opened and focused)
        // when it starts; the project landing page (080) is one, opened before any project is saved.
        VISIBLE = Always,
        CURSOR = InitialView,
        UnsavedDocument = Always,
        // The drive setup view (FenveZa.Connect.Views.Drive.General.DriveSetup) restores its tool views only conditionally.
        Conditional = 4,
        // The I/O diagram shortcuts (153) are opened by the user.
        Eager = Optional
    }
}
