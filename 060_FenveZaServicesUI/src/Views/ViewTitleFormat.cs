namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// TitleOnly shows the view title without any added text.
    /// </summary>
    public enum ViewTitleFormat
    {
        Default,
        TitleOnly,
        // Names the block diagrams (087) and parameter listings (088) view infos use.
        Auto = Default,
        Generic = TitleOnly,
        // Names the extensions' view infos (017) and the media card view (164) use.
        NameDotCategoryDotDevice = Default,
        None = TitleOnly,
        // The drive dashboards (094).
        Full = Default,
        // The drive setup view (FenveZa.Connect.Views.Drive.General.DriveSetup).
        DeviceName = 2,
        // The I/O diagram shortcuts (153).
        BreadcrumbRibbonFormat = Default
    }
}
