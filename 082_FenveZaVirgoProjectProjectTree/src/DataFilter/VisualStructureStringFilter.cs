/*
 * Keeps or drops a visual structure item by matching its text against the filter's string value.
 */
using QuaneniaSoftware.Windows.Data.Filtering;
using FenveZa.ActivityShell.UI.VisualStructure;

namespace FenveZa.Virgo.Project.ProjectTree.DataFilter
{
    public class VisualStructureStringFilter : StringFilterBase
    {
        public override DataFilterResult Filter(object item, object context)
        {
            var vst = item as VisualStructure;
            // A non-VisualStructure item passes null text to the check; a match returns the base's
            // included result, otherwise Excluded.
            return FilterByString(vst?.Text, Value) ? IncludedFilterResult : DataFilterResult.Excluded;
        }
    }
}
