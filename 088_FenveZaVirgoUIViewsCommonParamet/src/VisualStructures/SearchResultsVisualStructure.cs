using FenveZa.ActivityShell.UI.VisualStructure;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.VisualStructures
{
    /// <summary>
    /// The filter list entry shown while a text search is the active filter; the view sets its text
    /// and filter.
    /// </summary>
    public sealed class SearchResultsVisualStructure : VisualStructure
    {
    }
}
