/*
 * Contract that builds the home IRibbonTab for an activity given by its string id.
 */
#region Using Directives

using FenveZa.ActivityShell.UI.Ribbon;

#endregion

namespace FenveZa.ActivityShell.Contracts.UI.Ribbon
{
    public interface IHomeRibbonTabFactory
    {
        #region Methods

        IRibbonTab CreateHomeRibbonTab(string activityId);
        #endregion
    }
}
