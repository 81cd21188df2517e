using System;
using System.Globalization;
using System.Threading;
using FenveZa.Comms.Discovery;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.CommsServer;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Workspace;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Functions
{
    internal class AddDriveFunctions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Performs the operations required to do after a drive has been added
        /// Opens the initial views for the drive
        /// </summary>
        internal static void OpenDriveStartupViews(IDrive newDrive)
        {
            // TryGetInstance can return null when no workspace is registered; views are then
            // skipped silently.
            IProjectWorkspace ws = IoC.TryGetInstance<IProjectWorkspace>();

            ws?.OpenInitialViewsForDrive(newDrive, false, false);
        }

        /// <summary>
        /// Creates a new drive in the project with the given address.
        /// <param name="projectManager">The project manager to use.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="currentUiCulture">The current UI culture.</param>
        /// </summary>
        internal static IDrive CreateDrive(IProjectManager projectManager, INetworkScanDrive drive, CultureInfo currentUiCulture)
        {
            // Returns null when no project is loaded, so callers must null-check before opening
            // views.
            if (!projectManager.IsProjectLoaded)
            {
                Logger.Info("No project loaded.");
                return null;
            }

            // Enforce language while showing messages from commands
            Thread.CurrentThread.CurrentUICulture = currentUiCulture;

            IDrive newDrive = null;
            IProject project = projectManager.CurrentProject;

            try
            {
                    // Factory failures are logged with the full exception and give a null result,
                    // so one bad drive does not stop the others being added.
                    try
                    {
                        Logger.Info("Adding drive on address {0} to project", drive.CommsDiscoveredDrive.Address);
                        newDrive = projectManager.DriveFactory.CreateDrive(project, drive);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, $"Error creating project drive for address {drive.CommsDiscoveredDrive.Address}");
                    }
            }
            catch (Exception ex)
            {
                Logger.Info($"Error adding drives to project: {ex.Message}");
            }

            return newDrive;
        }
    }
}
