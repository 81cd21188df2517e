/*
 * Lets the user change the communications address and baud rate of a device that is not connected,
 * using a modal address editor. OnExecute resolves the device from the command parameter with
 * GetDevice, builds a CommsAddressEditorViewModel from its current settings, narrows the protocol
 * choice using IDefaultCommsHelper, and seeds per-protocol default addresses from the current
 * project. The default for the device's own protocol is then replaced by its existing address. On
 * OK, the result is written back through IDrive.SetConnectionSettings for drives, or straight into
 * the provider's settings otherwise. The view model's OnEditTimeouts event opens a separate
 * timeouts dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Common.WPFUserControls.Views;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Dialogs;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Drives.Strings;
using System.Windows;
using FenveZa.Devices;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Change a drive's connection settings command.
    /// </summary>
    [ExportCommand("Project")]
    public sealed class ChangeConnectionSettingsCommand : DeviceControlCommand
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeConnectionSettingsCommand" /> class.
        /// </summary>
        public ChangeConnectionSettingsCommand()
            : base(SR.ConnectionSettingsCmdTitle, "ChangeDriveConnectionSettingsCommand", typeof(DeviceControlCommand), SR.ConnectionSettingsCmdTooltip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ConnectionSettings.png");
        }

        #endregion Constructor

        #region Command Members

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex { get { return 31; } }

        /// <summary>
        /// Determine whether the command is available for a given command context
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the command is available for the command context,<c>false</c> otherwise.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // The command is available whenever the parameter resolves to a device, even a
            // connected one; OnCanExecute is what disables it.
            return GetDevice(commandContext.Parameter)!=null;
        }

        /// <summary>
        /// Determine whether the command can be invoked.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the command is available for the object, otherwise <c>false</c></returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            IDevice device = GetDevice(commandContext.Parameter);
            // Enabled only for devices that implement IConnectionSettingsProvider and are not
            // Connected, so a connected drive is shown but disabled.
            return device is IConnectionSettingsProvider && device.OnlineState != OnlineState.Connected;
        }

        /// <summary>
        /// Executes the attached command.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            IDevice device = GetDevice(commandContext.Parameter);
            // The device is resolved again here rather than relying on OnCanExecute; if no device
            // is found, the command does nothing.
            if(device == null)
            {
                return;
            }

            // The connection state is read again, so a device that became Connected after the
            // enable check is left unchanged.
            if (!device.OnlineState.Equals(OnlineState.Connected))
            {
                IConnectionSettingsProvider connectionSettingsProvider = (IConnectionSettingsProvider)device;

                CommsAddressEditorViewModel vm = new CommsAddressEditorViewModel(connectionSettingsProvider.Settings.Address, connectionSettingsProvider.Settings.BaudRate);

                //Check if protocol change is allowed. A protocol might be disallowed
                //because it is not supported
                vm.AllowProtocolChange = true;
                // The ?. yields null when no IDefaultCommsHelper is registered, which skips the
                // restriction below and leaves the protocol selector visible.
                IEnumerable<Protocol> supportedProtocols = IoC.TryGetInstance<IDefaultCommsHelper>()?.SupportedProtocols(device);
                // With zero or one supported protocol the selector is hidden. For example, if only
                // Rtu is supported but the current address is an IP address, the selector is shown
                // again so the IP option stays visible.
                if(supportedProtocols != null && supportedProtocols.Count() <= 1)
                {
                    vm.ShowProtocol = false;
                    if(!supportedProtocols.Contains(Protocol.Ethernet) && connectionSettingsProvider.Settings.Address.IsIPAddress)
                    {
                        //If the current address is an IP address, we still want to show the IP option.
                        vm.ShowProtocol = true;
                    }
                }

                // The editor raises this event when the user asks to edit timeouts; the handler
                // below opens the global timeouts dialog.
                vm.OnEditTimeouts += new EventHandler(OnEditGlobalTimeout);

                IProjectManager projectManager = IoC.TryGetInstance<IProjectManager>();
                // Project-based defaults are set only when a project is loaded;
                // GetNextCommsAddress supplies the next address for each protocol.
                if (projectManager != null && projectManager.CurrentProject != null)
                {
                    vm.CommsAddressProperties.DefaultIPAddress = projectManager.CurrentProject.GetNextCommsAddress(Protocol.Ethernet);
                    vm.CommsAddressProperties.DefaultRtuAddress = projectManager.CurrentProject.GetNextCommsAddress(Protocol.Rtu);
                    vm.CommsAddressProperties.DefaulBluetoothLEAddress = CommsAddress.CreateBluetoothAddress("0");
                    vm.CommsAddressProperties.DefaultTwinCATADSAddress = projectManager.CurrentProject.GetNextCommsAddress(Protocol.TwinCATADS);
                }

                // The device's current address replaces the default for its own protocol, so the
                // editor opens on the existing value. Any address that is not Bluetooth, RTU or
                // TwinCATADS is treated as the IP default.
                if (connectionSettingsProvider.Settings.Address.IsBluetoothAddress)
                {
                    vm.CommsAddressProperties.DefaulBluetoothLEAddress = connectionSettingsProvider.Settings.Address;
                }
                else if (connectionSettingsProvider.Settings.Address.IsRTUAddress)
                {
                    vm.CommsAddressProperties.DefaultRtuAddress = connectionSettingsProvider.Settings.Address;
                }
                else if(connectionSettingsProvider.Settings.Address.IsTwinCATADSAddress)
                {
                    vm.CommsAddressProperties.DefaultTwinCATADSAddress = connectionSettingsProvider.Settings.Address;
                }
                else
                {
                    vm.CommsAddressProperties.DefaultIPAddress = connectionSettingsProvider.Settings.Address;
                }

                Window dlg = new CommsAddressEditorView(vm);
                // Making the main window the owner keeps the modal editor above it.
                dlg.Owner = Application.Current.MainWindow;
                bool? showDialog = dlg.ShowDialog();
                // Only a true result applies the change; false or null leaves the settings
                // untouched.
                if (showDialog.HasValue && showDialog.Value)
                {
                    IDrive drive = device as IDrive;
                    if(drive != null)
                    {
                        // For drives, a new ConnectionSettings is built from the old settings and
                        // the new address, then given the new baud rate before it is passed to
                        // SetConnectionSettings.
                        ConnectionSettings newConnectionSettings = new ConnectionSettings(connectionSettingsProvider.Settings, vm.NewCommsAddress);
                        newConnectionSettings.BaudRate = vm.NewBaudRate;
                        drive.SetConnectionSettings(newConnectionSettings, true);
                    }
                    else
                    {
                        // Non-drive providers have their existing settings object changed in
                        // place.
                        connectionSettingsProvider.Settings.Address = vm.NewCommsAddress;
                        connectionSettingsProvider.Settings.BaudRate = vm.NewBaudRate;
                    }
                }
            }
        }

        /// <summary>
        /// Called from the address editor; SaveTimeout runs only when the timeouts dialog returns
        /// true.
        /// </summary>
        private void OnEditGlobalTimeout(object sender, EventArgs e)
        {
            EditTimeoutsDialog dlg = new EditTimeoutsDialog();
            dlg.Owner = Application.Current.MainWindow;
            bool? showDialog = dlg.ShowDialog();
            if (showDialog == true)
            {
                dlg.SaveTimeout();
            }
        }
        #endregion
    }
}
