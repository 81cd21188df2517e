/*
 * Keeps workspace views consistent with the modes of devices in the current project. It subscribes
 * to the project manager's current-project change. For the current project, it also subscribes to
 * device additions and deletions and to each device's PropertyChanged. When a device's Mode
 * changes, each open view bound to that device with device view info is handled in one of two
 * ways. It is closed if the new mode is incompatible. Otherwise it is told the new mode through
 * IDeviceViewEvents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.UI.Workspace;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Helpers
{
    [ExportWorkspaceHelper("Workspace.Project.Helper")]
    internal class DeviceModeChangeViewHandler : IWorkspaceHelper
    {
        [Import]
        private IProjectManager _projectManager;
        private IWorkspaceManager _manager;
        private IProject _currentProject;

        public void Initialise(IWorkspaceManager manager)
        {
            _manager = manager;

            _projectManager.CurrentProjectChanged += OnProjectManagerCurrentProjectChanged;

            // Attaches to a project that is already current when the helper starts, since the
            // change event only reports later switches.
            SwitchActiveProjects();
        }

        /// <summary>
        /// Detaches every handler from the previous project and its devices before attaching to the
        /// new one, so devices of a replaced project no longer trigger view changes. A null current
        /// project leaves nothing subscribed.
        /// </summary>
        private void SwitchActiveProjects()
        {
            // unsubscribe from old project
            if (_currentProject != null)
            {
                _currentProject.DeviceAdded -= OnProjectDeviceAdded;
                _currentProject.DeviceDeleted -= OnProjectDeviceDeleted;

                foreach (IDevice device in _currentProject.Devices)
                {
                    device.PropertyChanged -= OnDevicePropertyChanged;
                }
            }

            _currentProject = _projectManager.CurrentProject;

            // subscribe to new project            
            if (_currentProject != null)
            {
                _currentProject.DeviceAdded += OnProjectDeviceAdded;
                _currentProject.DeviceDeleted += OnProjectDeviceDeleted;

                foreach (IDevice device in _currentProject.Devices)
                {
                    device.PropertyChanged += OnDevicePropertyChanged;
                }
            }
        }

        private void OnProjectManagerCurrentProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            // Skips the switch when the event reports the project already tracked, which avoids
            // detaching and reattaching the same handlers.
            if (_currentProject != _projectManager.CurrentProject)
            {
                SwitchActiveProjects();
            }
        }

        private void OnProjectDeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            e.OldDevice.PropertyChanged -= OnDevicePropertyChanged;
        }

        private void OnProjectDeviceAdded(object sender, DeviceAddedEventArgs e)
        {
            e.NewDevice.PropertyChanged += OnDevicePropertyChanged;
        }

        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDeviceConfiguration.Mode))
            {
                // Views are only collected here and closed after the loop, so the Views sequence
                // is not altered while it is being enumerated.
                var viewsToClose = new List<Guid>();

                if (sender is IDevice device)
                {
                    foreach (var view in _manager.Views.Where(v => v.AssociatedObject == device))
                    {
                        if (view.ViewInfo is IDeviceViewInfo deviceViewInfo)
                        {
                            // A view whose info has null CompatibleModes is kept and notified. A
                            // view whose list lacks the device's new mode is closed.
                            if (!IsCompatibleMode(device, deviceViewInfo))
                            {
                                viewsToClose.Add(view.UniqueId);
                            }
                            else
                            {
                                if (view is IDeviceViewEvents deviceViewEvents)
                                {
                                    deviceViewEvents.OnModeChange(device.Mode);
                                }
                            }
                        }
                    }
                }

                foreach (var uniqueId in viewsToClose)
                {
                    _manager.CloseView(uniqueId);
                }
            }
        }

        private static bool IsCompatibleMode(IDeviceConfiguration device, IDeviceViewInfo deviceViewInfo)
        {
            if (deviceViewInfo.CompatibleModes == null)
            {
                return true; // Any mode is compatible.
            }

            if (device == null || device.Mode == null)
            {
                return false;// We have a restriction list but no device mode.
            }

            // Modes are compared as integers. An entry of -1 matches any device mode, and any
            // other entry must equal the device's current mode.
            return deviceViewInfo.CompatibleModes.Any(cm => ((int)cm == -1 || (int)cm == (int)device.Mode.Value));
        }
    }
}
