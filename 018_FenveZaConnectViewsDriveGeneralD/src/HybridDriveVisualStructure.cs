/*
 * Represents one drive as a tree node whose text combines the adjusted name and the comms address,
 * and whose state icon comes from the online state, comms loss and trip status. The constructor
 * satisfies the imports, reports progress, sets the node's identity, builds the children and
 * subscribes to device, drive, parameter and settings events, and Dispose removes the same
 * subscriptions. The CommsLost and IsTripped setters re-run DetermineDriveState only when their
 * value actually changes. A safety tools node is added or removed as slots change, and
 * _safetyModuleVisualStructure tracks it.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Properties;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using NLog;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    public sealed partial class HybridDriveVisualStructure : VisualStructure, IDriveVisualStructure, IVisualStructureEditor
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set once in the constructor and cleared by Dispose.
        /// </summary>
        private IDevice _device;
        /// <summary>
        /// Null when the device is not an IDrive or has no DriveStatus parameter.
        /// </summary>
        private IParameter _driveStatus;
        private bool _commsLost;
        private bool _isTripped;
        private const int DriveStatusTripValue = 9; // The value of DRIVE_STATUS parameter after the drive trips.

        #pragma warning disable 0649

        /// <summary>
        /// These imports are filled by IoC.SatisfyImports at the start of the constructor.
        /// </summary>
        [Import]
        private IDriveNameAdjuster _driveNameAdjuster;

        /// <summary>
        /// Lazy, so the describer is resolved on the first SetText call.
        /// </summary>
        [Import]
        private Lazy<ICommsAddressDescriber> _commsAddressDescriber;

        [Import]
        private IProgressOverlay _progressOverlay;

        [Import("Virgo.Activity.Project.ViewManager")]
        private Services.UI.Views.IViewManager _viewManager;

        /// <summary>
        /// The safety node currently in the tree, or null when no safety slot device is fitted or
        /// the built node was empty.
        /// </summary>
        private VisualStructure _safetyModuleVisualStructure;

        #pragma warning restore 0649

        public HybridDriveVisualStructure(IDevice device)
        {
            // Must run first because _progressOverlay is used right after and _driveNameAdjuster
            // and _viewManager are used by SetText and AddChildren.
            IoC.SatisfyImports(this);

            // An empty or null DisplayName falls back to the classifier's DeviceName for the
            // progress line.
            var name = string.IsNullOrEmpty(device?.DisplayName) ? device?.Classifier?.DeviceName : device.DisplayName;
            var progressOpeningDrive = string.Format(SR.ProgressOpeningDriveFormat, name);
            _progressOverlay?.AppendProgressLine(progressOpeningDrive);

            // Cancellation is checked before any state is set or any event is subscribed.
            _progressOverlay?.ThrowIfCancellationRequested();

            _device = device;
            DataObject = device;

            // A device that is not a CTItem yields null here, so the new-GUID fallback covers
            // both a null device and a non-CTItem device.
            ID = (_device as CTItem)?.ObjectGuid.ToString() ?? Guid.NewGuid().ToString();
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\Drive.png");

            DetermineDriveState();
            SetText();

            ToolTip = _device.Classifier.DeviceName;

            AddChildren();

            ForceCommandExecuteOnDoubleClick = true;

            // Every subscription made here is undone in Dispose, so any new one needs a matching
            // removal there.
            _device.OnlineStateChanged += OnDeviceOnlineStateChanged;
            _device.PropertyChanged += OnDevicePropertyChanged;

            // Only drives get DriveStatus monitoring, configuration-state tracking and slot
            // tracking.
            switch (_device)
            {
                case IDrive drive:
                    _driveStatus = drive.Parameter("DriveStatus");
                    if (_driveStatus != null)
                    {
                        // Monitoring is registered with this node as owner and switched off in
                        // Dispose with the same owner.
                        _driveStatus.SetMonitoring(this, true);
                        _driveStatus.PropertyChanged += OnDeviceStatusChange;
                    }
                    drive.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
                    drive.SlotChanged += OnSlotChanged;
                    break;
            }

            if (_device is IConnectionSettingsProvider csp)
            {
                csp.Settings.ConnectionSettingsChanged += OnSettingsCommsAddressChanged;
            }
        }

        public IDevice Device => _device;

        /// <summary>
        /// Repeated identical values neither log nor recompute the icon.
        /// </summary>
        private bool CommsLost
        {
            get => _commsLost;
            set
            {
                if (_commsLost != value)
                {
                    Logger.Trace($"Changing {nameof(CommsLost)} to {value}");
                    _commsLost = value;
                    DetermineDriveState();
                }
            }
        }

        private bool IsTripped
        {
            get => _isTripped;
            set
            {
                if (_isTripped != value)
                {
                    Logger.Trace($"Changing {nameof(IsTripped)} to {value}");
                    _isTripped = value;
                    DetermineDriveState();
                }
            }
        }

        /// <summary>
        /// Builds "name (address)". For example, the adjusted name "Pump" with the address "5"
        /// gives "Pump (5)", and an empty adjusted name uses the classifier's DeviceName instead.
        /// </summary>
        private void SetText()
        {
            var devName = _device.Classifier.DeviceName;
            var adjustedDriveName = _driveNameAdjuster.GetAdjustedDriveName(_device);
            var commsAddrString = _commsAddressDescriber.Value.GetCommsAddressDescription(_device);

            var name = string.IsNullOrEmpty(adjustedDriveName)
                ? $"{devName} ({commsAddrString})"
                : $"{adjustedDriveName} ({commsAddrString})";

            // When online, if the offline drive's name is different from the online drive's name,
            // we want a tooltip telling the user what they need to do to differentiate between them.
            if (_device.OnlineState == OnlineState.Online)
            {
                // When the offline drive's DisplayName differs from the adjusted name, the tooltip
                // lists the classifier name, the online text and the offline name on separate
                // lines.
                if (_device is IDrive drive && drive.OfflineDrive != null)
                {
                    var offlineDriveName = drive.OfflineDrive.DisplayName;
                    if (offlineDriveName != adjustedDriveName)
                    {
                        ToolTip = $"{_device.Classifier.DeviceName}{Environment.NewLine}Online drive: {name}{Environment.NewLine}Offline drive name: {offlineDriveName}";
                    }
                }
            }
            // Only reset the tooltip text when we change it to tell the user that
            // they need to write the drive name to the drive to differentiate between the online/offline drive (above).
            else if ((string)ToolTip != _device.Classifier.DeviceName)
            {
                ToolTip = _device.Classifier.DeviceName;
            }

            Text = name;

            // The computed text is also written back as a CTItem device's Name.
            if (_device is CTItem item)
            {
                item.Name = name;
            }
        }

        /// <summary>
        /// Always draggable, and assignments are ignored.
        /// </summary>
        public override bool IsDraggable { get => true; set { } }

        /// <summary>
        /// Clearing _device at the end means a second call skips the unsubscribing and only runs
        /// base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            if (_device is not null)
            {
                _device.OnlineStateChanged -= OnDeviceOnlineStateChanged;
                _device.PropertyChanged -= OnDevicePropertyChanged;

                if (_device is IDrive drive)
                {
                    if (_driveStatus is not null)
                    {
                        _driveStatus.SetMonitoring(this, false);
                        _driveStatus.PropertyChanged -= OnDeviceStatusChange;
                    }

                    drive.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
                    drive.SlotChanged -= OnSlotChanged;
                }

                if (_device is IConnectionSettingsProvider csp)
                {
                    csp.Settings.ConnectionSettingsChanged -= OnSettingsCommsAddressChanged;
                }

                _device = null;
                _driveStatus = null;
            }

            base.Dispose();
        }

        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDevice.DisplayName))
            {
                SetText();
            }
        }

        /// <summary>
        /// A good-status value of 9 sets IsTripped, any other good value clears it, and a
        /// bad-status read leaves it unchanged.
        /// </summary>
        private void OnDeviceStatusChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                if (sender is IParameter value)
                {
                    if (value.Value.StatusOk)
                    {
                        IsTripped = value.Value.AsInt == DriveStatusTripValue;
                    }
                }
            }
        }

        private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            // Unknown states are ignored, leaving Active, the icon and the text as they were.
            if (state == OnlineState.Unknown) return;

            Logger.Trace($"Online state changed to {state}");
            // Active has to be set before DetermineDriveState, which shows an icon only while
            // Active is true.
            Active = state == OnlineState.Online;
            DetermineDriveState();
            SetText();
        }

        private void OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Any configuration state other than CommsLost clears the flag.
            CommsLost = state == ConfigurationState.CommsLost;
        }

        /// <summary>
        /// Comms loss takes priority, so an active drive that is both comms-lost and tripped shows
        /// the comms-lost icon; an inactive node gets no icon and no state tooltip.
        /// </summary>
        private void DetermineDriveState()
        {
            Logger.Debug("Determining drive state icon and tooltip.");

            if (Active)
            {
                if (CommsLost)
                {
                    StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveCommsLost.png");
                    StateTooltip = SR.CommsErrorStatusTooltip;
                    Logger.Debug("Changed drive state icon to Comms Lost.");
                }
                else if (IsTripped)
                {
                    StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveTripped.png");
                    StateTooltip = SR.DriveStatusTrippedTooltip;
                    Logger.Debug("Changed drive state icon to Tripped.");
                }
                else
                {
                    StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveOnlineHealthy.png");
                    StateTooltip = SR.DriveStatusOnlineTooltip;
                    Logger.Debug("Changed drive state icon to Online.");
                }
            }
            else
            {
                StateIconUri = null;
                StateTooltip = null;
                Logger.Debug("Changed drive state icon to None.");
            }
        }

        private void OnSettingsCommsAddressChanged(object sender, EventArgs e)
        {
            SetText();
        }

        private void OnSlotChanged(object sender, SlotChangedEventArgs slotChangedEventArgs)
        {
            UpdateSafetyOption();
        }

        /// <summary>
        /// Builds the safety node when a family-500 slot device appears and none is shown, and
        /// removes and disposes it when no such slot remains. In every other case nothing changes,
        /// so an existing node is not rebuilt.
        /// </summary>
        private void UpdateSafetyOption()
        {
            // Slot changes can arrive off the UI thread, so the call is re-run synchronously on
            // the dispatcher because it changes the tree.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(UpdateSafetyOption);
                return;
            }

            // Takes the first slot whose device has classifier family value 500, skipping slots
            // that have no device.
            ISlot safetySlot = _device.Slots.FirstOrDefault(s => s.Device?.Classifier.Family.Value == 500);

            if (_safetyModuleVisualStructure == null && safetySlot != null)
            {
                _safetyModuleVisualStructure = new SafetyToolsVisualStructure(safetySlot.Device) { Index = 35 };
                if (_safetyModuleVisualStructure.Any())
                {
                    InsertChild(_safetyModuleVisualStructure);
                }
                else
                {
                    // An empty node is dropped, so the next slot change tries to build it again.
                    _safetyModuleVisualStructure = null;
                }
            }
            else if (_safetyModuleVisualStructure != null && safetySlot is null)
            {
                Remove(_safetyModuleVisualStructure);
                _safetyModuleVisualStructure.Dispose();
                _safetyModuleVisualStructure = null;
            }
        }

        /// <summary>
        /// Editing this node has no effect.
        /// </summary>
        public void Edit(VisualStructure visualStructure) { }
    }
}
