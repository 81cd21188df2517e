using System;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.Workspace
{
    /// <summary>
    /// Class that contains helper methods to find the initial view for a new drive or an existing drive or project.
    /// </summary>
    public class InitialViewHelper
    {

        /// <summary>
        /// Attempts to find the initial view for a device.
        /// </summary>
        /// <returns>The <see cref="IViewInfo"/> if found, null otherwise.</returns>
        public static IViewInfo SeekInitialViewFromDrive(IDevice drive)
        {
            // Only CTItem drives expose child lookup, so any other IDevice yields null here.
            if (drive is CTItem)
            {
                VisualStructure visualStructure = null;

                // The child is looked up by a fixed identifier and must implement
                // IVisualStructureProvider; otherwise the search is skipped and null is returned.
                var visualStructureProvider = (drive as CTItem).GetChild(new Guid("{BF35FE29-3D0A-470F-B550-16618D45C928}")) as IVisualStructureProvider;

                if (visualStructureProvider != null)
                {
                    visualStructure = visualStructureProvider.VisualStructures;
                }

                if (visualStructure != null)
                {
                    return Look(visualStructure);
                }
            }

            return null;
        }

        /// <summary>
        /// Traverses the specified visual structure checking for the initial/default view info
        /// </summary>
        /// <param name="visualStructure">The visualStructure to look through</param>
        /// <returns>The initial/default view info (if none is found then null)</returns>
        private static IViewInfo Look(VisualStructure visualStructure)
        {
            // Depth-first, pre-order search: the node itself is checked before its children, and
            // the first match wins.
            IViewInfo returnValue;
            if (ProcessVisualStructure(visualStructure, out returnValue))
            {
                return returnValue;
            }
            // If not found, look for other children visual structures
            foreach (var children in visualStructure.Children)
            {
                // The recursion depth follows the tree depth. If there are no children,
                // returnValue keeps the null set by ProcessVisualStructure.
                returnValue = Look(children);
                if (returnValue != null)
                {
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Processes the visual structure, setting the info parameter if the visual structure contains a view info that is the initial/default one
        /// </summary>
        /// <param name="visualStructure">The visualStructure to check</param>
        /// <param name="info">The place to store initial/default view info</param>
        /// <returns>True if the view info is the initial/default view info, false otherwise</returns>
        internal static bool ProcessVisualStructure(VisualStructure visualStructure, out IViewInfo info)
        {
            // if visual structure is an initial view structure
            var viewInfoContext = visualStructure.DataObject as ViewInfoContext;
            if (viewInfoContext != null)
            {
                // ViewInfo is dereferenced without a null check, so a ViewInfoContext must always
                // carry a ViewInfo.
                if (viewInfoContext.ViewInfo.StartupOption == ViewStartup.InitialView)
                {
                    info = viewInfoContext.ViewInfo;
                    return true;
                }
            }
            info = null;
            return false;
        }
    }
}
