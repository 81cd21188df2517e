/*
 * Exposes the localized Deploy tool group name, read from the resource strings on every access.
 */
using FenveZa.Virgo.ProjectActivity.Strings;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    public static class CommonProjectRibbonToolGroups
    {
        public static string Deploy
        {
            get { return SR.ToolGroup_Deploy; }
        }
    }
}
