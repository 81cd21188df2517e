/*
 * Factory contract building the home ribbon tab for a given activity identifier.
 */
using FenveZa.ActivityShell.UI.Ribbon;

namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IHomeRibbonTabFactory
    {
        IRibbonTab CreateHomeRibbonTab(string activityId);
    }
}
