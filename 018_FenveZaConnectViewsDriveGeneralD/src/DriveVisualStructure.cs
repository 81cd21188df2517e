using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Diagnostics;
using FenveZa.Devices;
using FenveZa.Services.Devices.Connections;
using FenveZa.Setup.Tools;
using FenveZa.Virgo.Project.Drives.Visual.Hardware;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Properties;
using NLog;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    /// <summary>
    /// Top level visual structure for controller.
    /// </summary>
    // PRQA S 2109 ++
    public sealed class DriveVisualStructure : VisualStructure, IDriveVisualStructure, FenveZa.Setup.Tools.IWorkspaceDriveProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// If CommsLost = true, we are suspicious that comms to the device has been lost
        /// but we have not been able to confirm it yet, as the device is taking more than one check to come back up
        /// as it may still be initialising
        /// </summary>
        private bool _commsLost;

        /// <summary>
        /// Name adjuster
        /// </summary>
        [Import]
        private IDriveNameAdjuster _driveNameAdjuster;

        /// <summary>
        /// Describe the Comms Address
        /// </summary>
        [Import]
        private Lazy<ICommsAddressDescriber> _commsAddressDescriber;

        /// <summary>
        /// Gets or sets the progress overlay.
        /// </summary>
        [Import]
        private IProgressOverlay _progressOverlay;

        /// <summary>
        /// Gets a value indicating whether comms have been cut off, but are re-trying.
        /// This is applicable to SI0, SI1, SI2 Devices.
        /// </summary>
        private bool CommsLost
        {
            get
            {
                return _commsLost;
            }

            set
            {
                // Only an actual change recomputes the state icon, so repeated identical
                // notifications cost nothing.
                if (_commsLost != value)
                {
                    Logger.Trace($"Changing CommsLost to {value}");
                    this._commsLost = value;
                    DetermineDriveState();
                }
            }
        }

        public IWorkspaceDrive WorkspaceDrive { get; }

        /// <summary>
        ///     This is the underlying model: the connected drive IDevice
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether [they are tripped currently].
        /// </summary>
        /// <value><c>true</c> if [they are tripped currently]; otherwise, <c>false</c>.</value>
        private bool IsTripped
        {
            get
            {
                // A missing drive or missing health information counts as not tripped.
                return WorkspaceDrive?.DriveHealth?.IsTripped == true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveVisualStructure"/> class.
        /// </summary>
        // PRQA S 3109 1
        public DriveVisualStructure(IDevice device)
        {
            // Imports must be satisfied first, because the progress overlay, the name adjuster and
            // the address describer are used during construction.
            IoC.SatisfyImports(this);

            // Uses the display name if it is set, otherwise the classifier's device name; this is
            // used only for the progress line.
            var deviceName = string.IsNullOrEmpty(device?.DisplayName) ? device?.Classifier?.DeviceName : device.DisplayName;
            var progressText = string.Format(SR.ProgressOpeningDriveFormat, deviceName);


            _progressOverlay?.AppendProgressLine(progressText);
            // Cancellation throws here, before any event subscription, so a cancelled build leaves
            // no handlers attached.
            _progressOverlay?.ThrowIfCancellationRequested();

            // Null when the device is not a CTItem or has no workspace drive provider.
            WorkspaceDrive = (device as CTItem)?.GetChild<IWorkspaceDriveProvider>()?.WorkspaceDrive;

            Device = device;

            
            DataObject = device;
            // The ID is stable across builds when the device has an object guid; otherwise it is
            // random for each build.
            ID = (Device as CTItem)?.ObjectGuid.ToString() ?? Guid.NewGuid().ToString();

            // Runs before any online-state event, so the icon reflects the initial Active value.
            DetermineDriveState();

            SetText();

            // This is the default tooltip; SetText sets it and may replace it when the drive is
            // online.
            ToolTip = Device.Classifier.DeviceName;

            AddChildren();

            ForceCommandExecuteOnDoubleClick = true;

            // Subscribed only after the children exist, so the handlers never see a half-built
            // tree.
            Device.OnlineStateChanged += OnDeviceOnlineStateChanged;
            Device.PropertyChanged += OnDevicePropertyChanged;
            Device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;

            if (WorkspaceDrive?.DriveHealth != null)
            {
                WorkspaceDrive.DriveHealth.PropertyChanged += OnDriveHealthPropertyChanged;
            }

            if (Device is IConnectionSettingsProvider settingsProvider)
            {
                settingsProvider.Settings.ConnectionSettingsChanged += OnSettingsCommsAddressChanged;
            }
        }

        #region Initialisation

        /// <summary>
        /// Children are ordered by index: hardware 10, analyser tools 7900, listings 8000 and debug
        /// 9000. Each folder is added only if it has content.
        /// </summary>
        private void AddChildren()     // PRQA S 1501
        {
            //                                      // PRQA S 1066 ++
            // Hardware:
            InsertChild(new HardwareVisualStructure(Device) { Index = 10 });

            // The tools in the Workspace:
            // We don't loop over the drives, and the tools, because it is more optimial to do it
            // in this order: NB ArgumentNullEx is technically OK, as the Tools have been checked for null in WorkspaceDriveFactory.LoadTools
            if (WorkspaceDrive != null)
            {
                DriveSetupViewInfo.BuildTools(WorkspaceDrive.Tools, this);
            }

            // Analyser tools
            var torsaRexToolsFolder = new TorsaRexToolsVisualStructure(this.Device) { Index = 7900 };

            if (torsaRexToolsFolder.Any())
            {
                InsertChild(torsaRexToolsFolder);
            }

            var listingAndBlockDiagramsFolder = new ListingAndBlockDiagramsVisualStructure(Device, false) { Index = 8000 };

            if (listingAndBlockDiagramsFolder.Any())
            {
                InsertChild(listingAndBlockDiagramsFolder);
            }

            // The debug folder is built on the UI dispatcher, and Invoke blocks until it has been
            // added.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var debugFolder = new ListingAndBlockDiagramsVisualStructure(Device, true, true) { Index = 9000 };

                if (debugFolder.Any())
                {
                    InsertChild(debugFolder);
                }
            });

            // Other items such as databases:
            if (Device is CTItem ctItem)
            {
                foreach (var child in ctItem.Children)
                {
                    if (child is IVisualStructureProvider vstr)
                    {
                        var vs = vstr.VisualStructures;
                        if (vs != null)
                        {
                            foreach (var v in vs.Children)
                            {
                                // We don't want to show a Drive Image or Expanded Drive Image in any of the Visual
                                // Structures.
                                v.ImageUri = null;
                                // Both images are cleared on every child of a provided structure
                                // before that structure is added.
                                v.ExpandedImageUri = null;
                            }
                            InsertChild(vs);
                        }
                    }

                    if (child is IVisualStructureEditor editor)
                    {
                        // Editors run after the other children are added, so they can change the
                        // finished structure.
                        editor.Edit(this);
                    }

                    
                }



            }

        } // PRQA S 1502 // 1066 --

        #endregion

        private void SetText()
        {
            var deviceName = Device.Classifier.DeviceName;
            var ctDeviceName = _driveNameAdjuster.GetAdjustedDriveName(Device);
            var commsAddress = _commsAddressDescriber.Value.GetCommsAddressDescription(Device);
            // The adjusted name wins when it is not empty; otherwise the classifier name is used,
            // followed by the address in parentheses.
            var deviceText = string.IsNullOrEmpty(ctDeviceName) ? deviceName + " (" + commsAddress + ")" : ctDeviceName + " (" + commsAddress + ")";

            if (Device.OnlineState == OnlineState.Online)
            {
                if (Device.ValueProvider is IConnection connection)
                {
                    var networkNodeName = AdditionInfoKeys.GetNetworkNodeName(connection);
                    if (!string.IsNullOrEmpty(networkNodeName))
                    {
                        // The network node name is appended only while the drive is online and
                        // reports a non-empty node name.
                        deviceText += " - " + networkNodeName;
                    }
                }

                if (Device is IDrive connect && connect.OfflineDrive != null)
                {
                    // we don't need to set the tooltip if it will be the same as the drive name on the description.
                    if (connect.OfflineDrive.DisplayName is var displayName && displayName != ctDeviceName)
                    {
                        // Set only when the offline drive's name differs from the adjusted name
                        // already shown in the text.
                        ToolTip = string.Format(SR.DriveVisualStructureTooltip, Device.Classifier.DeviceName, deviceText, displayName);
                    }
                }
            }
            else
            {
                // While the drive is not online, the tooltip is reset to the classifier name.
                if ((string) ToolTip != Device.Classifier.DeviceName)
                {
                    ToolTip = Device.Classifier.DeviceName;
                }
            }

            Text = deviceText;

            if (Device is CTItem ctItem)
            {
                // Keeps the item's name equal to the text shown in the tree.
                ctItem.Name = deviceText;
            }
        }

        // PRQA S 2042,2043 ++

        /// <summary>
        /// <para>Gets a value indicating whether this instance is draggable. Always true; setting has no effect.</para>
        /// <para>If draggable, this instance can be dragged to another location.</para>
        /// </summary>
        /// <value>The draggable.</value>
        public override bool IsDraggable
        {
            get
            {
                return true;
            }

            // Assignments are ignored; the entry is always draggable.
            set
            {
            }
        }

        public override void Dispose()
        {
            if (Device != null)
            {
                // Children are removed from last to first so the remaining indexes stay valid.
                for (var i = Children.Count - 1; i >= 0; i--)
                {
                    var child = Children[i];
                    if (child != null)
                    {
                        Remove(child);
                    }
                }

                Device.OnlineStateChanged -= OnDeviceOnlineStateChanged;
                Device.PropertyChanged -= OnDevicePropertyChanged;
                Device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
                if (WorkspaceDrive?.DriveHealth != null)
                {
                    WorkspaceDrive.DriveHealth.PropertyChanged -= OnDriveHealthPropertyChanged;
                }
                if (Device is IConnectionSettingsProvider settingsProvider)
                {
                    settingsProvider.Settings.ConnectionSettingsChanged -= OnSettingsCommsAddressChanged;
                }

                // Clearing Device makes a repeated Dispose skip removal and unsubscription.
                Device = null;
            }

            base.Dispose();
        }

        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDevice.DisplayName):
                    SetText();
                    break;
            }
        }

        private void OnDriveHealthPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDriveHealth.IsTripped):
                    DetermineDriveState();
                    break;
            }
        }

        private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            // Unknown is ignored, so Active and the text keep their last known state.
            if (state != OnlineState.Unknown)
            {
                Logger.Trace($"Online state changed to {state}");
                Active = state == OnlineState.Online;
                DetermineDriveState();
                SetText();
            }
        }

        private void OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Any state other than CommsLost clears the lost-communication flag.
            CommsLost = state == ConfigurationState.CommsLost;
        }

        /// <summary>
        /// An inactive drive shows no icon. While active, lost communication takes precedence over
        /// tripped, and tripped over healthy.
        /// </summary>
        private void DetermineDriveState()
        {
            Logger.Debug("Determining drive state icon and tooltip.");
            if (Active)
            {
                if (CommsLost)
                {
                    StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveCommsLost.png");
                    StateTooltip = SR.CommsErrorStatusTooltip;
                    Logger.Debug("Changed drive state icon to Comms Lost.");
                    return;
                }

                if (IsTripped)
                {
                    StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveTripped.png");
                    StateTooltip = SR.DriveStatusTrippedTooltip;
                    Logger.Debug("Changed drive state icon to Tripped.");
                    return;
                }
                StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveOnlineHealthy.png");
                StateTooltip = SR.DriveStatusOnlineTooltip;
                Logger.Debug("Changed drive state icon to Online.");
                return;
            }
            StateIconUri = null;
            StateTooltip = null;

            Logger.Debug("Changed drive state icon to None.");
        }

        private void OnSettingsCommsAddressChanged(object sender, EventArgs e)
        {
            SetText();
        }
    }

    // PRQA S 2109 --
}
