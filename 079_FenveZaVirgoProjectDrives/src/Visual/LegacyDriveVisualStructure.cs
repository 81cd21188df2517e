using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Transactions;
using FenveZa.Virgo.Project.Drives.Visual.Hardware;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Visual
{
    /// <summary>
    /// Drive visual structure for legacy drives.
    /// </summary>
    public sealed class LegacyDriveVisualStructure : VisualStructure, IDriveVisualStructure
    {

        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private IDevice device;
        private IParameter driveStatus;
        private bool commsLost;
        private bool isTripped;

        /// <summary>
        /// Trip value used for this drive family.
        /// </summary>
        private const int DriveStatusTripValue = 9;

        [Import]
        private IDriveNameAdjuster _driveNameAdjuster;

        [Import]
        private Lazy<ICommsAddressDescriber> _commsAddressDescriber;
        [Import]
        private IProgressOverlay _progressOverlay;

        private VisualStructure _safetyModuleVisualStructure;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to create a visual structure for a legacy drive.
        /// </summary>
        /// <param name="device">Drive item for which to create visual structure.</param>
        public LegacyDriveVisualStructure(IDevice device)
        {
            // Initialize MEF services
            IoC.SatisfyImports(this);

            // Falls back to the classifier's device name when the display name is null or empty,
            // so the progress line always names something while device is set.
            var driveDisplayName = string.IsNullOrEmpty( device?.DisplayName ) ? device?.Classifier?.DeviceName : device.DisplayName;
            var progressMessage = string.Format( SR.ProgressOpeningDriveFormat, driveDisplayName );
            _progressOverlay?.AppendProgressLine( progressMessage );
            // Cancelling the open throws here, before any event subscriptions are made, so an
            // abandoned construction leaves no handlers attached to the device.
            _progressOverlay?.ThrowIfCancellationRequested();
            // Initialize
            this.device = device;
            this.DataObject = device;
            // A device that is not a CTItem makes the cast throw rather than yield null, so the
            // random-GUID fallback only covers a null device.
            this.ID = ((CTItem)this.device)?.ObjectGuid.ToString( ) ?? Guid.NewGuid( ).ToString( );
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\Drive.png");
            // Active is still at its default here, so this first call clears the state icon and
            // tooltip; they appear once an online-state change sets Active.
            this.DetermineDriveState();
            this.SetText();
            // Set before SetText, which only rewrites the tooltip when the drive is online with a
            // differently named offline counterpart.
            this.ToolTip = this.device.Classifier.DeviceName;
            this.AddChildren();
            this.ForceCommandExecuteOnDoubleClick = true;
            // Every subscription made here has a matching removal in Dispose; keep the two lists
            // in step or the device will keep this node alive.
            this.device.OnlineStateChanged += this.OnDeviceOnlineStateChanged;
            this.device.PropertyChanged += this.OnDevicePropertyChanged;

            var icdevice = this.device as IDrive;
            if (icdevice != null)
            {
                icdevice.ConfigurationStateChanged += this.OnDeviceConfigurationStateChanged;
                icdevice.SlotChanged += this.OnSlotChanged;
            }

            // Must run after the handlers above so a later "Mode" change can re-point monitoring
            // at the parameter of the active drive item.
            this.RefreshStatusMonitoring();

            var settingsProvider = this.device as IConnectionSettingsProvider;
            if (settingsProvider != null)
                settingsProvider.Settings.ConnectionSettingsChanged += this.OnSettingsCommsAddressChanged;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Access the drive represented by this visual structure.
        /// </summary>
        /// <returns>Drive item</returns>
        public IDevice Device => this.device;

        /// <summary>
        /// Gets or sets a value indicating whether comms have been lost with the drive.
        /// </summary>
        private bool CommsLost
        {
            get => this.commsLost;
            set
            {
                // The equality guard stops repeated configuration events from re-running
                // DetermineDriveState and logging for an unchanged value.
                if (this.commsLost != value)
                {
                    Logger.Trace(string.Format("Changing CommsLost to {0}", value));
                    this.commsLost = value;
                    this.DetermineDriveState();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drive has tripped.
        /// </summary>
        private bool IsTripped
        {
            get => this.isTripped;
            set
            {
                if (this.isTripped != value)
                {
                    Logger.Trace(string.Format("Changing IsTripped to {0}", value));
                    this.isTripped = value;
                    this.DetermineDriveState();
                }
            }
        }

        /// <summary>
        /// Create the child visual structures.
        /// </summary>
        private void AddChildren()
        {
            this.InsertChild(new HardwareVisualStructure(this.device));

            // The Tools visual structure can be empty, in this case it is not added
            // to the parent as it should not appear in the graphical representation
            // of the device.
            var toolsVisualStructure = new SetupToolsVisualStructure(this.device) { Index = VisualStructureIndex.SetupTools };
            // Empty tool groups are left out so no empty folder appears under the drive.
            if (toolsVisualStructure.Any())
            {
                this.InsertChild(toolsVisualStructure);
            }

            var diagnosticVisualStructure = new DiagnosticToolsVisualStructure(this.device) { Index = VisualStructureIndex.DiagnosticTools };
            if (diagnosticVisualStructure.Any())
            {
                this.InsertChild(diagnosticVisualStructure);
            }

            // Inserted between diagnostics and parameter listings; a later slot change can add or
            // remove the same child.
            this.UpdateSafetyOption();

            var listingsAndBlockDiagramsVS = new ListingAndBlockDiagramsVisualStructure(this.device, false) { Index = VisualStructureIndex.ParameterDisplays };
            if (listingsAndBlockDiagramsVS.Any())
            {
                this.InsertChild(listingsAndBlockDiagramsVS);
            }

            // These objects require a dispatcher thread, so they are created on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var customMenusVS = new ListingAndBlockDiagramsVisualStructure(this.device, true) { Index = VisualStructureIndex.BlockDiagrams };
                if(customMenusVS.Any())
                {
                    this.InsertChild(customMenusVS);
                }
            });

            // A device that is not a CTItem contributes no descendants, so the loop simply does
            // nothing.
            var descendants = (this.device as CTItem)?.Children ?? new List<CTItem>();

            foreach (var descendant in descendants)
            {
                var visualStructureProvider = descendant as IVisualStructureProvider;
                if (visualStructureProvider != null)
                {
                    var visualStructure = visualStructureProvider.VisualStructures;
                    if (visualStructure != null)
                        this.InsertChild(visualStructure);
                }

                var visualStructureEditor = descendant as IVisualStructureEditor;
                // Descendants may rewrite this node after all standard children exist, which is
                // why this loop comes last.
                visualStructureEditor?.Edit(this);
            }
        }

        /// <summary>
        /// Set the text according to the name, type and address of the drive item.
        /// </summary>
        private void SetText()
        {
            var deviceName = this.device.Classifier.DeviceName;
            var adjusteddDriveName = this._driveNameAdjuster.GetAdjustedDriveName(this.device);
            var commsAddressDescription = this._commsAddressDescriber.Value.GetCommsAddressDescription(this.device);
            // Text is "name (address)"; for example, adjusted name "Pump 1" at address "5" gives
            // "Pump 1 (5)". An empty adjusted name falls back to the classifier's device name.
            var text = string.IsNullOrEmpty(adjusteddDriveName) ? deviceName + " (" + commsAddressDescription + ")" : adjusteddDriveName + " (" + commsAddressDescription + ")";
            var driveItem = this.device as CTItem;

            // If the offline and online names are different lets show that information in the tooltip.
            if (this.device.OnlineState == OnlineState.Online && this.device is IDrive drive && drive.OfflineDrive != null)
            {
                var offlineName = drive.OfflineDrive.DisplayName;
                if (offlineName != adjusteddDriveName)
                {
                    this.ToolTip = string.Format(SR.LegacyDriveTooltip, this.device.Classifier.DeviceName, text, offlineName);
                }
            }
            else if (this.ToolTip as string != this.device.Classifier.DeviceName)
            {
                this.ToolTip = this.device.Classifier.DeviceName;
            }

            this.Text = text;
            if (driveItem != null)
            {
                // The item's Name is kept equal to the tree text, including the address part.
                driveItem.Name = text;
            }
        }

        #endregion

        #region VisualStructure methods

        /// <summary>
        /// Gets a value indicating whether the visual structure is draggable.
        /// </summary>
        public override bool IsDraggable
        {
            // Always draggable; the setter ignores any assignment.
            get => true;

            set
            {
                // Do nothing - setting not allowed for this visual element.
            }
        }

        /// <summary>
        /// Release all resources used by the visual structure.
        /// </summary>
        public override void Dispose()
        {
            // The null check makes a second Dispose do nothing, because the first one clears
            // device.
            if (this.device != null)
            {
                this.device.OnlineStateChanged -= this.OnDeviceOnlineStateChanged;
                this.device.PropertyChanged -= this.OnDevicePropertyChanged;
                var idrive =  this.device as IDrive;
                if ( idrive != null)
                {
                    // Monitoring is switched off with this node as the owner, mirroring the
                    // registration made in RefreshStatusMonitoring.
                    if (this.driveStatus != null)
                    {
                        this.driveStatus.SetMonitoring(this, false);
                        this.driveStatus.PropertyChanged -= this.OnDeviceStatusChange;
                    }

                    idrive.ConfigurationStateChanged -= this.OnDeviceConfigurationStateChanged;
                    idrive.SlotChanged -= this.OnSlotChanged;
                }

                var deviceSettings = this.device as IConnectionSettingsProvider;
                if (deviceSettings != null)
                    deviceSettings.Settings.ConnectionSettingsChanged -= this.OnSettingsCommsAddressChanged;

                this.device = null;
                this.driveStatus = null;
            }

            base.Dispose();
        }

        #endregion

        #region Private event handlers

        /// <summary>
        /// Called when the device property has been changed.
        /// </summary>
        /// <param name="sender">The sender of the event (should be the underlying drive)</param>
        /// <param name="e">The event arguments</param>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "DisplayName" and "Mode" matter; every other property change is ignored.
            switch (e.PropertyName)
            {
                case "DisplayName":
                    this.SetText();
                    break;
            }

            switch (e.PropertyName)
            {
                case "Mode":
                    // This means the online or offline drive item has been switched
                    // Be sure that if it is attached to the parameter, that it is referring
                    // to the correct property
                    this.RefreshStatusMonitoring();
                    break;
            }
        }

        /// <summary>
        /// Called when the monitored device status has changed.
        /// </summary>
        /// <param name="sender">Parameter sending the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnDeviceStatusChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITransactedValueHolder.Value))
            {
                var parameter = sender as IParameter;
                if (parameter != null)
                {
                    // Readings with a bad status are skipped, so the last known trip state stays
                    // in place instead of being cleared.
                    if (parameter.Value.StatusOk)
                    {
                        // The drive counts as tripped only when the status reads exactly the trip
                        // value; any other good reading clears the trip.
                        this.IsTripped = parameter.Value.AsInt == DriveStatusTripValue;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the device online state has changed.
        /// </summary>
        /// <param name="sender">The sender of the event (should be the underlying drive)</param>
        /// <param name="state">The new online state</param>
        private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
        {
            // We don't want to change the icon yet - we're just about to start trying to connect
            if (state == OnlineState.Connecting)
            {
                return;
            }

            Logger.Trace(string.Format("Online state changed to {0}", state));

            // Active is the gate for every state icon in DetermineDriveState, so it must be set
            // before that call.
            this.Active = state == OnlineState.Online;

            this.DetermineDriveState();
            // The name is rebuilt because the tooltip depends on whether the drive is online.
            this.SetText();
        }

        /// <summary>
        /// Called when the device configuration state has changed.
        /// </summary>
        /// <param name="state">New configuration state</param>
        private void OnDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Any configuration state other than CommsError clears the comms-lost flag.
            this.CommsLost = state == ConfigurationState.CommsError;
        }

        #endregion

        #region Private worker methods

        /// <summary>
        /// Refreshes the property monitoring.
        /// </summary>
        private void RefreshStatusMonitoring()
        {
            // Stop monitoring old parameter.
            if (this.driveStatus != null)
            {
                this.driveStatus.SetMonitoring(this, false);
                this.driveStatus.PropertyChanged -= this.OnDeviceStatusChange;
                this.driveStatus = null;
            }

            // Device is null after Dispose, and then no new monitoring is started.
            if (this.Device != null)
            {
                // Try to get the new parameter.
                this.driveStatus = this.Device.Parameter("DriveStatus");
                if (this.driveStatus != null)
                {
                    this.driveStatus.SetMonitoring(this, true);
                    this.driveStatus.PropertyChanged += this.OnDeviceStatusChange;
                }
            }
        }

        /// <summary>
        /// Determines the drive state icon and tooltip.
        /// </summary>
        private void DetermineDriveState()
        {
            Logger.Debug("Determining drive state icon and tooltip.");
            // Comms lost takes priority over tripped, and tripped takes priority over healthy; an
            // inactive drive shows no state icon at all.
            if (this.Active)
            {
                if (this.CommsLost)
                {
                    this.StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveCommsLost.png");
                    this.StateTooltip = SR.CommsErrorStatusTooltip;
                    Logger.Debug("Changed drive state icon to Comms Lost.");
                }
                else if (this.IsTripped)
                {
                    this.StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveTripped.png");
                    this.StateTooltip = SR.DriveStatusTrippedTooltip;
                    Logger.Debug("Changed drive state icon to Tripped.");
                }
                else
                {
                    this.StateIconUri = PackUriHelper.CreateAssemblyRelativeUri("\\Images\\DriveOnlineHealthy.png");
                    this.StateTooltip = SR.DriveStatusOnlineTooltip;
                    Logger.Debug("Changed drive state icon to Online.");
                }
            }
            else
            {
                this.StateIconUri = null;
                this.StateTooltip = null;
                Logger.Debug("Changed drive state icon to None.");
            }
        }

        /// <summary>
        /// Called when the device connection settings change.
        /// </summary>
        /// <param name="sender">The change settings object.</param>
        /// <param name="e">The follow-on arguments.</param>
        private void OnSettingsCommsAddressChanged(object sender, EventArgs e)
        {
            this.SetText();
        }

        /// <summary>
        /// Called when the device connection state has changed.
        /// </summary>
        /// <param name="sender">The slot sending the notification.</param>
        /// <param name="slotChangedEventArgs">The event arguments.</param>
        private void OnSlotChanged(object sender, SlotChangedEventArgs slotChangedEventArgs)
        {
            this.UpdateSafetyOption();
        }

        /// <summary>
        /// Updates the safety menus and parameters displayed, based on whether a safety module is installed.
        /// </summary>
        private void UpdateSafetyOption()
        {
            // Child changes must happen on the UI thread, so a call from any other thread is
            // re-dispatched synchronously and then returns.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(this.UpdateSafetyOption);
                return;
            }

            // The first slot whose device has family value 500 is taken as the safety slot.
            var safetySlot = this.device.Slots.FirstOrDefault(s => s.Device?.Classifier.Family.Value == 500);

            // The child is only added when none exists and only removed when one exists, so
            // repeated slot events do not create duplicates.
            if (this._safetyModuleVisualStructure == null && safetySlot != null)
            {
                // Add safety menus, if module has been added.
                this._safetyModuleVisualStructure = new SafetyToolsVisualStructure(safetySlot.Device) { Index = 35 };
                if (this._safetyModuleVisualStructure.Any())
                {
                    this.InsertChild(this._safetyModuleVisualStructure);
                }
                else
                {
                    // An empty safety group is dropped so that a later slot change can try again.
                    this._safetyModuleVisualStructure = null;
                }
            }
            else if (this._safetyModuleVisualStructure != null && safetySlot == null)
            {
                // Remove safety menus if module has been removed.
                this.Remove(this._safetyModuleVisualStructure);
                // The child is disposed as well as removed, so its event subscriptions are
                // released.
                this._safetyModuleVisualStructure.Dispose();
                this._safetyModuleVisualStructure = null;
            }
        }

        #endregion
    }
}
