/*
 * Runs the shared project-building flow for every network-scan template. PreCreateProject scans,
 * either through the interactive scanner dialog or unattended when arguments ask for it, and
 * stores the found devices in DrivesToAdd. CreateProject then makes an empty project through the
 * imported factory. PopulateProject adds one drive per scanned drive and reports progress, and
 * CancelProjectCreation sets a flag that the population loop checks after each device. The calls
 * must come in that order, because each step depends on the fields set by the one before it.
 */
using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Templates;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace FenveZa.Virgo.Project.Templates
{
    public abstract class BuildFromNetworkTemplateBase : IProjectTemplate
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both imports are Lazy, so the factory and manager are only resolved when CreateProject
        /// or PopulateProject first reads .Value.
        /// </summary>
        [Import]
        private Lazy<FenveZa.Virgo.ProjectActivity.Projects.Management.IProjectFactory> _projectFactory;

        [Import]
        private Lazy<FenveZa.Virgo.ProjectActivity.Projects.Management.IProjectManager> _projectManager;

        private IProject _newProject;
        private bool _cancelRequested;
        /// <summary>
        /// Filled by PreCreateProject or UnattendedScan, and holds every scanned device, not only
        /// drives.
        /// </summary>
        protected List<INetworkScanDevice> DrivesToAdd;
        /// <summary>
        /// Created anew on each unattended scan, then signalled by the discovery Completed handler.
        /// </summary>
        private AutoResetEvent _scanCompleteEvent;

        public abstract DiscoverySettings ConnectionSettings { get; }

        public abstract Guid Identifier { get; }

        public abstract string DisplayName { get; }

        public abstract string Description { get; }

        public abstract int Index { get; }

        public abstract Uri ImageUri  { get; }

        public ProjectTemplateType TemplateType => ProjectTemplateType.Builtin;

        public virtual bool CanAutoName => true;

        public virtual bool IsPrimary => true;

        public virtual bool IsDefault { get; protected set; } = false;

        public bool IsAsynchronous => true;

        /// <summary>
        /// Overrides whether the settings scanning dialog is opened when the scan starts
        /// </summary>
        protected bool ShowSettingsDialogOnStart { get; set; } = false;

        /// <summary>
        /// Dictionary of optional parameters. May be passed in from the project side
        /// of the API.
        /// </summary>
        protected IDictionary<string, object> TemplateArguments { get; private set; } = null;

        /// <summary>
        /// Clears the previous project and the cancel flag first. A "DiscoverySettings" argument
        /// replaces the subclass settings, but a value of another type falls back to them. "NoUI"
        /// is only honoured when that settings key is also present. Returns true only when a scan
        /// result has been accepted.
        /// </summary>
        public virtual bool PreCreateProject(string projectName, string projectPath, IDictionary<string, object> args = null)
        {
            _newProject = null;
            _cancelRequested = false;
            TemplateArguments = args;

            DiscoverySettings discoverySettings = ConnectionSettings;

            if (args != null && args.ContainsKey(nameof(DiscoverySettings)))
            {
                discoverySettings = (args[nameof(DiscoverySettings)] as DiscoverySettings) ?? discoverySettings;

                // Unattended scanning will execute when the NoUI flag is also specified.
                if (args.ContainsKey("NoUI"))
                {
                    return UnattendedScan(discoverySettings);
                }
            }

            // Set discoverySettings to the scanner config
            var viewModel = new NetworkScannerConfiguration
            {
                Title = Strings.SR.ScannerDialogTitle,
                SelectionMode = NetworkScannerSelectionMode.Multi,
                AllowSettingsToBeChanged = true,
                AllowAcceptBeforeDiscoveryEnds = true,
                AllowAddressConfigAlways = true,
                DiscoverySettings = discoverySettings,
                AutoClose = NetworkScannerAutoCloseMode.CloseOnSuccess,
                AutoStart = true,
                UpdateDefaultDiscoverySettingsMode = DiscoverySettingsSaveMode.SaveAll,
                ShowSettingsDialogOnOpen = ShowSettingsDialogOnStart,
            };

            // The drive list is copied before Dispose, so DrivesToAdd keeps no link to the
            // disposed view model.
            if (viewModel.ShowDialog(null))
            {
                DrivesToAdd = new List<INetworkScanDevice>(viewModel.DiscoveredDrives);
                
                viewModel.Dispose();
                return true;
            }

            viewModel.Dispose();
            return false;
        }

        /// <summary>
        /// Returns null unless a drive list exists from an earlier PreCreateProject, or when the
        /// factory yields no project. Only a non-null project is stored for PopulateProject.
        /// </summary>
        public virtual IProject CreateProject(string projectName, string projectPath, IDictionary<string, object> args = null)
        {
            if (DrivesToAdd == null)
            {
                return null;
            }

            TemplateArguments = args;

            IProject project = _projectFactory.Value.CreateEmptyProject(projectPath, projectName, false);

            if (project == null)
            {
                return null;
            }

            _newProject = project;
            return project;
        }

        /// <summary>
        /// The parameterless overload never creates anything and always returns null.
        /// </summary>
        public virtual IProject CreateProject()
        {
            return null;
        }

        /// <summary>
        /// Returns false if CreateProject has not produced a project or no scan has run. Otherwise
        /// it returns true, even after a cancel.
        /// </summary>
        public virtual bool PopulateProject()
        {
            if (_newProject == null || DrivesToAdd == null)
            {
                return false;
            }

            Logger.Info("Populating project...");
            var stopwatch = Stopwatch.StartNew();

            int deviceCount = DrivesToAdd.Count;
            int createdDevices = 0;

            // The handler is copied to a local so the null check and the invoke see the same
            // delegate.
            ProgressChangedEventHandler sender = this.CreationProgressChanged;

            foreach (var networkScanDevice in DrivesToAdd)
            {
                // Skipped devices do not advance createdDevices, yet deviceCount includes them.
                // With 4 devices of which 1 is not a drive, progress ends at 75.
                if (!(networkScanDevice is INetworkScanDrive networkScanDrive))
                {
                    Logger.Info("Ignoring non-drive device {0}", networkScanDevice.CommsDiscoveredNode.Address);
                    continue;
                }

                Logger.Info("Adding drive on address {0} to project", networkScanDrive.CommsDiscoveredDrive.Address);

                var drive = this._projectManager.Value.DriveFactory.CreateDrive(_newProject, networkScanDrive);

                // A drive the factory could not create still counts toward progress.
                if (drive != null)
                {
                    _newProject.AddDrive(drive);
                }

                createdDevices++;
                // Integer division: with 3 drives the reports are 33, 66 and 100. An empty list
                // never enters the loop, so there is no division by zero.
                sender?.Invoke(this, new ProgressChangedEventArgs(createdDevices * 100 / deviceCount, null));

                // check for cancel
                if (_cancelRequested)
                {
                    break;
                }
            }

            Logger.Info("Population took {0}s", stopwatch.Elapsed.TotalSeconds);

            return true;
        }

        /// <summary>
        /// Returns false before CreateProject has set a project, because at that point there is no
        /// population to stop.
        /// </summary>
        public virtual bool CancelProjectCreation()
        {
            if (_newProject == null)
            {
                return false;
            }

            _cancelRequested = true;

            return true;
        }

        public event ProgressChangedEventHandler CreationProgressChanged;

        /// <summary>
        /// Scans without UI. It subscribes to discovery events, starts the service with no device
        /// monitoring, and pumps the dispatcher until Completed fires. It then copies all
        /// NetworkDevices into DrivesToAdd. The finally block removes the handlers on every exit,
        /// including when Start fails.
        /// </summary>
        private bool UnattendedScan(DiscoverySettings settings)
        {
            void OnDiscoveryCompletedHandler(object o, EventArgs e)
            {
                _scanCompleteEvent.Set();
            }

            void OnLookingOnNetworkHandler(object o, LookingOnNetworkEventArgs e)
            {
                Logger.Info("Looking on network " + e.NetworkInterface?.GetPhysicalAddress()?.ToString());
            }

            void OnDeviceDiscovered(object o, DeviceDiscoveredEventArgs e)
            {
                Logger.Info("Device discovered. Typename=" + e.TypeName);
            }

            void OnLookingForNode(object o, LookingForNodeEventArgs e)
            {
                Logger.Info("Looking for node " + (string)e.Address);
            }

            // The event must exist before Start, since Completed may fire as soon as scanning
            // begins.
            _scanCompleteEvent = new AutoResetEvent(false);

            var discoveryService = DiscoveryManager.DiscoveryService;

            try
            {
                discoveryService.Completed += OnDiscoveryCompletedHandler;
                discoveryService.LookingOnNetwork += OnLookingOnNetworkHandler;
                discoveryService.DeviceDiscovered += OnDeviceDiscovered;
                discoveryService.LookingForNode += OnLookingForNode;

                Logger.Info("Starting unattended network scan");

                if (!discoveryService.Start(
                        settings,
                        DiscoveryOptions.Default,
                        DeviceMonitoringOptions.NoMonitor))
                {
                    Logger.Error("Failed to start network scanner.");
                    return false;
                }

                // There is no timeout, so this loop runs until the Completed handler signals the
                // event, waiting 1 ms per pass.
                do
                {
                    // This is required in order for the thread to process the events dispatched from the thread of the network scanner.
                    Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
                while (!_scanCompleteEvent.WaitOne(1));

                DrivesToAdd = new List<INetworkScanDevice>(discoveryService.NetworkDevices);

                Logger.Info("Completed unattended network scan, devices found={0}", DrivesToAdd.Count);
                return true;
            }
            finally
            {
                discoveryService.Completed -= OnDiscoveryCompletedHandler;
                discoveryService.LookingOnNetwork -= OnLookingOnNetworkHandler;
                discoveryService.DeviceDiscovered -= OnDeviceDiscovered;
                discoveryService.LookingForNode -= OnLookingForNode;
            }
        }
    }
}
