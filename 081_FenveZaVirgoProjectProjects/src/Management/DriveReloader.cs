using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using FenveZa.Common.Utils.General;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Drives.Events;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// Replaces a drive in a project with a fresh instance loaded again from the old drive's
    /// folder, and rebuilds the workspace around it. Execute runs the sequence: record which views
    /// show the drive or its option modules, close them, take the drive offline, save its values,
    /// build the new drive, swap it into the project's children, reload user units, raise
    /// DriveReloaded, restore current device and online state, reopen the views and reactivate the
    /// view that was active. ViewConfig snapshots link each closed view to its reopened one through
    /// old and new unique ids. The old drive is disposed only after every step succeeds.
    /// </summary>
    internal class DriveReloader
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private IWorkspaceManager _workspaceManager;

        [Import]
        private IDriveFactory _driveFactory;

        [Import]
        private IOnlineManager _onlineManager;

        [Import]
        private IUserUnitManager _userUnitManager;

        /// <summary>
        /// MEF fills the four imported fields here, so they are usable as soon as the constructor
        /// returns.
        /// </summary>
        internal DriveReloader()
        {
            IoC.SatisfyImports(this);
        }

        /// <summary>
        /// Raised once per successful swap, after the new drive is in the project and its user
        /// units are loaded, but before it becomes the current device or goes online.
        /// </summary>
        internal event EventHandler<DeviceReloadedEventArgs> DriveReloaded;

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="project">Project</param>
        /// <param name="oldDrive">Old drive</param>
        /// <returns>True if successful</returns>
        internal bool Execute(IProject project, IDrive oldDrive)
        {
            Requires.NotNull(project, nameof(project));
            Requires.NotNull(oldDrive, nameof(oldDrive));

            var result = false;
            Logger.Info("Reloading drive " + oldDrive.DisplayNameWithAddress);
            try
            {
                // Captured before any view is closed, because closing changes the active view;
                // null when no view is active.
                var preReloadActiveViewId = _workspaceManager.ActiveView?.UniqueId;

                // Collect view configs for all views
                var openViews = FindOpenViews(oldDrive);
                // Configs must be taken now, while the views still exist; they hold what is needed
                // to reopen each one on the new drive.
                var viewConfigs = CreateViewConfigs(openViews);

                // A failed close returns false before the drive is touched, so the project is left
                // as it was.
                if (!CloseViews(openViews))
                {
                    Logger.Warn("Failed to close all associated views.");
                    return false;
                }

                // Read before the swap, because afterwards the project is pointed at the new drive
                // only if it was showing the old one.
                var oldDriveIsCurrentDevice = project.CurrentDevice == oldDrive;

                var driveWasOnline = oldDrive.OnlineState == OnlineState.Online;
                if (driveWasOnline)
                {
                    _onlineManager.SetDriveOffline(oldDrive, DriveOfflineOptions.DisableOutput);
                }

                // Save the values so that the right ones are copied to the new drive
                oldDrive.SaveToValueProvider(true);

                // The new drive is read from the old drive's folder, which is why the values are
                // saved there first.
                var newDrive = CreateNewDrive(project, oldDrive);
                if (newDrive == null)
                {
                    Logger.Warn("Failed to create new drive");
                    return false;
                }

                // On this and the earlier early returns the old drive is not disposed.
                if (!ReplaceDriveInProject(project, oldDrive, newDrive))
                {// Currently not possible unless there is an error
                    Logger.Warn("Failed to replace old drive with new drive.");
                    return false;
                }

                // Needs to be done before re-opening views as most have a binding to access the user unit manager
                ReloadUserUnits(oldDrive, newDrive);

                DriveReloaded?.Invoke(this, new DeviceReloadedEventArgs(oldDrive, newDrive));

                // Only a project that was showing the old drive is switched; otherwise its current
                // device is left alone.
                if (oldDriveIsCurrentDevice)
                {
                    project.CurrentDevice = newDrive;
                }

                // The new drive goes online only when the old one was online at the start,
                // restoring the earlier state.
                if (driveWasOnline)
                {
                    _onlineManager.SetDriveOnline(newDrive);
                }

                // Reopened after the swap, so each view is opened against the new drive or the
                // device now in its slot.
                ReopenViews(viewConfigs, newDrive);

                ActivateView(preReloadActiveViewId, viewConfigs);

                result = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to reload drive");
                result = false;
            }

            if (result)
            {
                Logger.Info("Reloaded drive " + oldDrive.DisplayNameWithAddress);

                // Don't dispose old drive until the end, as there is the risk of an error before the end,
                // which would leave the drive disposed half way through reloading.
                oldDrive.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Returns the open views whose associated object is the drive or any item below it,
        /// matched with Contains against the collected array.
        /// </summary>
        private IView[] FindOpenViews(IDrive oldDrive)
        {
            var results = new List<IView>();

            if (_workspaceManager.Views.Any())
            {
                Logger.Debug("Finding descendants for " + oldDrive.DisplayNameWithAddress);

                // A drive that is not a CTItem gives an empty set here, so no view matches and
                // none is closed.
                var descendantsAndSelf = FindSelfAndDescendants(oldDrive as CTItem, 0);

                foreach (var view in _workspaceManager.Views)
                {
                    if (descendantsAndSelf.Contains(view.AssociatedObject))
                    {
                        results.Add(view);
                        Logger.Debug("Found open view " + view.Title);
                    }
                }
            }
            else
            {
                Logger.Debug("There are no open views for any device.");
            }

            Logger.Debug($"Found {results.Count} open views");

            return results.ToArray();
        }

        /// <summary>
        /// Recursive pre-order collection, parent first and then each child's subtree; level only
        /// feeds the trace message and counts depth from 0 at the drive.
        /// </summary>
        private CTItem[] FindSelfAndDescendants(CTItem parent, int level)
        {
            var result = new List<CTItem>();

            if (parent != null)
            {
                result.Add(parent);
                Logger.Trace($"Descendant {level}: {parent.GetType().Name}");

                foreach (var child in parent.Children)
                {
                    var childAndDecendants = FindSelfAndDescendants(child, level + 1);

                    result.AddRange(childAndDecendants);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Only views on the drive itself or on an option module get a config; views on any other
        /// descendant are still closed but are dropped here and so are not reopened.
        /// </summary>
        private ViewConfig[] CreateViewConfigs(IView[] views)
        {
            var viewConfigs = new List<ViewConfig>();

            foreach (var view in views)
            {
                int? slotNum = null;
                var drive = view.AssociatedObject as IDrive;
                if (drive != null)
                {
                    Logger.Debug("Found view '" + view.Title + "' for drive " + drive.DisplayNameWithAddress);
                    // Slot 0 is what ReopenViews reads as the drive itself; an option module keeps
                    // its own slot number.
                    slotNum = 0;
                }
                else
                {
                    var option = view.AssociatedObject as IOption;
                    if (option != null)
                    {
                        Logger.Debug($"Found view '{view.Title}' for option module {option.Classifier.DeviceName} in slot {option.SlotNumber}");
                        slotNum = option.SlotNumber;
                    }
                    else
                    {
                        Logger.Debug($"Found view '{view.Title}' for {view.AssociatedObject.GetType()}");
                    }
                }
                if (slotNum.HasValue)
                {
                    viewConfigs.Add(new ViewConfig(view, slotNum.Value));
                }
            }

            Logger.Debug($"Created {viewConfigs.Count} view configs");

            return viewConfigs.ToArray();
        }

        private bool CloseViews(IView[] views)
        {
            // ApplicationUpdate is passed as the closing reason; the result is false if the
            // workspace did not close all of them.
            var result = _workspaceManager.CloseViews(views, ViewClosingReason.ApplicationUpdate);

            if (!result)
            {
                Logger.Warn("Failed to close all views for the drive and its option modules.");
            }

            return result;
        }

        /// <summary>
        /// Null when the old drive is not a CTItem, since its folder path is only reachable through
        /// CTItem.
        /// </summary>
        private IDrive CreateNewDrive(IProject project, IDrive oldDrive)
        {
            IDrive result = null;

            var ctItem = oldDrive as CTItem;
            if (ctItem != null)
            {
                var path = ctItem.FilePath;
                Logger.Debug("Creating new drive from old drive's folder: " + path);
                var directoryInfo = new DirectoryInfo(path);
                result = _driveFactory.CreateDrive(project, directoryInfo);
            }

            return result;
        }

        private bool ReplaceDriveInProject(IProject project, IDrive oldDrive, IDrive newDrive)
        {
            var success = false;
            var oldCtItem = oldDrive as CTItem;
            if (oldCtItem != null)
            {
                var newCtItem = newDrive as CTItem;
                if (newCtItem != null)
                {
                    // Writing into the same index keeps the drive's position among the project's
                    // children; the swap fails if either drive is not a CTItem or the old drive is
                    // no longer a child.
                    var index = project.Children.IndexOf(oldCtItem);
                    if (index >= 0)
                    {
                        Logger.Debug($"Replacing child {index} in project.");
                        project.Children[index] = newCtItem;
                        success = true;
                    }
                    else
                    {
                        Logger.Warn($"Failed to replace drive {oldDrive.DisplayNameWithAddress} because there is no matching drive in project.");
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Removal comes first, for the old drive and each occupied slot, then loading, for the new
        /// drive and each occupied slot; empty slots are skipped on both sides.
        /// </summary>
        internal void ReloadUserUnits(IDrive oldDrive, IDrive newDrive)
        {
            Logger.Debug("Reloading user units");

            // Remove user units of outdated drive so that they don't show up in the recent values anymore
            _userUnitManager.Remove(oldDrive);

            // Also remove user units of outdated option modules
            foreach (var slot in oldDrive.Slots)
            {
                if (slot.Device != null)
                {
                    _userUnitManager.Remove(slot.Device);
                }
            }

            // Reload user units for drive and option modules
            _userUnitManager.LoadUserUnitsFromDevice(newDrive);
            foreach (var slot in newDrive.Slots)
            {
                if (slot.Device != null)
                {
                    _userUnitManager.LoadUserUnitsFromDevice(slot.Device);
                }
            }

            Logger.Debug("Reloaded user units");
        }

        /// <summary>
        /// Each config is reopened against the new drive for slot 0, or against the device now in
        /// the same slot number; a config whose slot is now empty is skipped and keeps an empty
        /// NewUniqueId.
        /// </summary>
        private void ReopenViews(ViewConfig[] viewConfigs, IDrive newDrive)
        {
            if (!viewConfigs.Any())
            {
                Logger.Debug("There were no open views before reloading the drive, therefore no views need to be re-opened.");
                return;
            }

            Logger.Debug($"Re-opening {viewConfigs.Length} views.");

            foreach (var viewConfig in viewConfigs)
            {
                object device = null;
                if (viewConfig.SlotNumber == 0)
                {
                    Logger.Debug("Re-opening view " + viewConfig.ViewInfo.Text + " for drive");
                    device = newDrive;
                }
                else
                {
                    Logger.Debug($"Re-opening view {viewConfig.ViewInfo.Text} for option module in slot {viewConfig.SlotNumber}");
                    device = newDrive.Slot(viewConfig.SlotNumber).Device;
                }

                if (device != null)
                {
                    _workspaceManager.OpenView(viewConfig.ViewInfo.ViewId, device, viewConfig.Arguments);

                    // The view just opened is taken to be the last one in Views, so it is checked
                    // against the config before its id is recorded; a mismatch leaves NewUniqueId
                    // empty.
                    var newView = _workspaceManager.Views.Last();
                    if (ViewMatchesConfig(newView, viewConfig))
                    {
                        viewConfig.NewUniqueId = newView.UniqueId;
                    }
                }
            }
        }

        /// <summary>
        /// Confirms a view is the reopened form of a config: same view id, an associated IDevice in
        /// the same slot number, and equal arguments.
        /// </summary>
        private bool ViewMatchesConfig(IView view, ViewConfig viewConfig)
        {
            if (view == null)
            {
                return false;
            }

            if (view.ViewInfo.ViewId != viewConfig.ViewInfo.ViewId)
            {
                return false;
            }

            var device = view.AssociatedObject as IDevice;
            if (device == null)
            {
                return false;
            }

            if (device.SlotNumber != viewConfig.SlotNumber)
            {
                return false;
            }

            var viewHost = view as IViewHost;
            // Arguments come from the hosted view when the view is a host, the same way ViewConfig
            // captured them, so like is compared with like.
            var viewArgs = viewHost != null ? viewHost.HostedView.Arguments : view.Arguments;

            return ViewArgumentsEqual(viewArgs, viewConfig.Arguments);
        }

        /// <summary>
        /// Null and empty argument sets count as equal: null against an empty dictionary gives
        /// counts 0 and 0 and returns true. Non-empty sets must have the same count and the same
        /// key/value pairs in the same order.
        /// </summary>
        private bool ViewArgumentsEqual(IDictionary<string, object> viewArgs, IDictionary<string, object> configViewArgs)
        {
            if ((viewArgs != null) || (configViewArgs != null))
            {
                var viewArgsCount = viewArgs != null ? viewArgs.Count : 0;
                var configArgsCount = configViewArgs != null ? configViewArgs.Count : 0;

                if (viewArgsCount != configArgsCount)
                {
                    return false;
                }

                if (viewArgsCount > 0)
                {
                    // Note this relies on same order in both collections, which is true in this case, although it might not always be
                    // e.g. if the dictionary is a generic dictionary instead of OrderedDictionary
                    if (!viewArgs.SequenceEqual(configViewArgs))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses the view to activate: the previously active view itself if it was never closed,
        /// otherwise its reopened replacement found through OldUniqueId. If neither is found only a
        /// warning is logged.
        /// </summary>
        private void ActivateView(Guid? oldUniqueId, ViewConfig[] viewConfigs)
        {
            Guid? guidToActivate = null;
            if (oldUniqueId.HasValue)
            {
                var viewToActivate = _workspaceManager.GetView(oldUniqueId.Value);
                if (viewToActivate != null)
                {
                    // Old unique id is still valid, so execute command to activate it
                    guidToActivate = viewToActivate.UniqueId;
                }
                else
                {
                    // The view will have been re-opened, so find the new unique id
                    var viewConfig = viewConfigs.FirstOrDefault(c => c.OldUniqueId == oldUniqueId.Value);
                    // Guid.Empty marks a config whose view was not reopened or whose reopened view
                    // did not match.
                    if ((viewConfig != null) && (viewConfig.NewUniqueId != Guid.Empty))
                    {
                        guidToActivate = viewConfig.NewUniqueId;
                    }

                    // Nothing to do if there is no matching view
                }
            }
            else
            {
                Logger.Warn("The active view could not be determined when starting the drive reload.");
            }

            if (guidToActivate.HasValue)
            {
                // Activation is skipped when that view is already active.
                if (guidToActivate == _workspaceManager.ActiveView?.UniqueId)
                {
                    Logger.Debug("The active view is already the same as before reloading the drive, so no change is needed.");
                }
                else
                {
                    if (_workspaceManager.ActivateView(guidToActivate.Value))
                    {
                        Logger.Debug("Activated required view.");
                    }
                    else
                    {
                        Logger.Warn("Failed to activate required view.");
                    }
                }
            }
            else
            {
                Logger.Warn("Failed to determine which view to activate.");
            }
        }

        /// <summary>
        /// Snapshot of a closed view: what is needed to reopen it (view info, slot, arguments) and
        /// the ids that tie the old view to its replacement.
        /// </summary>
        private class ViewConfig
        {
            /// <summary>
            /// Slot number is 0 for the drive or the module's slot number, as chosen in
            /// CreateViewConfigs.
            /// </summary>
            internal ViewConfig(IView view, int slotNumber)
            {
                ViewInfo = view.ViewInfo;
                SlotNumber = slotNumber;
                var viewHost = view as IViewHost;
                if (viewHost != null)
                {
                    Arguments = viewHost.HostedView.Arguments;
                }
                else
                {
                    Arguments = view.Arguments;
                }

                OldUniqueId = view.UniqueId;
            }

            public IViewInfo ViewInfo { get; }

            public int SlotNumber { get; }

            public IDictionary<string, object> Arguments { get; }

            // Unique id of the view before the drive was reloaded
            public Guid OldUniqueId { get; }

            // Unique id of the view after the drive was reloaded (and the view opened again)
            public Guid NewUniqueId { get; set; }
        }
    }
}
