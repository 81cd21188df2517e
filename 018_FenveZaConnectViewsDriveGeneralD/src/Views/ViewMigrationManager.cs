/*
 * Decides whether a view requested for a drive should be swapped for another view id. Drives that
 * support the commissioning workflow have the listed legacy views redirected to the drive setup
 * view, and the matching tool guid is written into args so that tool is requested when the view is
 * created. Drives without that support are sent from the drive setup view to the project drive
 * dashboard instead. Non-drive objects and unlisted view ids pass through unchanged with a false
 * result.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.References;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal;
using FenveZa.Services.UI.Views;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    [System.ComponentModel.Composition.Export(typeof(IViewMigrationManager))]
    internal class ViewMigrationManager : IViewMigrationManager
    {
        private const string DriveDashboardViewId = "Virgo.Views.Common.ProjectDriveDashboard";
        /// <summary>
        /// Maps legacy view ids to drive setup tool guids stored as strings; the analog and digital
        /// IO blocks both map to the terminal tool.
        /// </summary>
        private static readonly IDictionary<string, string> ReplacementsDriveSetupView = new Dictionary<string, string>()
        {
            { "Virgo.UI.Views.Common.AnalogIOBlock", $"{TerminalToolFactory.TerminalGuid}" },
            { "Virgo.UI.Views.Common.DigitalIOBlock", $"{TerminalToolFactory.TerminalGuid}" },
            { "Virgo.UI.Views.GT8.SpeedReferences", $"{ReferencesToolFactory.ReferencesGuid}" },
            { "FenveZa.MotorAndFeedbackSetup.Views.MotorAndFeedbackSetupView", $"{MotorToolFactory.MotorGuid}" }
        };

        #region IViewMigrationManager
        public bool ViewRequiresMigration(object associatedObject, string viewId, IDictionary<string, object> args, out string overrideViewId)
        {
            // Gives the out parameter a value on every path, including every path that returns
            // false.
            overrideViewId = string.Empty;
            if (associatedObject is IDrive drive)
            {
                if (DeviceServices.SupportsCommissioningWorkflow(drive))
                {
                    // For example, "Virgo.UI.Views.GT8.SpeedReferences" on a commissioning drive
                    // yields the drive setup view id plus the references tool guid in args. This
                    // branch needs args to be non-null and writable.
                    if (!IsDriveSetupView(viewId) && ReplacementsDriveSetupView.TryGetValue(viewId, out string toolGuid))
                    {
                        // Override ViewId
                        overrideViewId = "Connect.Views.Common.DriveSetup";

                        // Request tool at the view creation
                        args["DriveSetup.ActiveTool.Guid"] = toolGuid;

                        return true;
                    }
                }
                else if (IsDriveSetupView(viewId))
                {
                    // Override ViewId
                    overrideViewId = DriveDashboardViewId;
                    // Only the drive setup view itself is redirected for drives without
                    // commissioning support; any other view id falls through to false.
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private Methods        
        private static bool IsDriveSetupView(string viewId)
        {
            return viewId == "Connect.Views.Common.DriveSetup";
        }
        #endregion
    }
}
