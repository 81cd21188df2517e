namespace FenveZa.Virgo.Common.DriveControls.Enums
{
    /// <summary>
    /// Where a parameter listing is shown; it picks the stored view style and how the listing is
    /// filled (a custom listing of a drive also lists its option modules' parameters).
    /// </summary>
    public enum ListingsContext
    {
        Listing,
        Custom,
        Editor,
        Compare,
        Tool,
        EasyView,
        Standard,
        // The name the parameter listings view (FenveZa.Virgo.UI.Views.Common.ParameterListings) uses.
        CustomList = Custom,
    }
}
