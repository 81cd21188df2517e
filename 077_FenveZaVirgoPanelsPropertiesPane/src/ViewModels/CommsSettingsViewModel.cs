using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.Panels.PropertiesPanel.Views;
using FenveZa.Common.Devices;
using FenveZa.Virgo.Panels.PropertiesPanel.Strings;

namespace FenveZa.Virgo.Panels.PropertiesPanel.ViewModels
{

    /// <summary>
    /// Properties Panel view model for Communication Settings.
    /// </summary>
    public class CommsSettingsViewModel : ViewModelBase
    {
        #region Fields

        private IDevice _device;
        private ICommand _launchCommsEditorCommand;

        #endregion Fields

        #region Properties

        public IDevice Device
        {
            get => _device;
            set
            {
                // Setting the same device again raises no notifications and leaves handlers as
                // they are.
                if (_device != value)
                {
                    // unsubscribe old event handlers
                    var csp = _device as IConnectionSettingsProvider;
                    // The handler is removed from the old device before the field changes, so a
                    // replaced device no longer calls back into this view model.
                    if (csp != null)
                    {
                        csp.Settings.ConnectionSettingsChanged -= OnCommsAddressChanged;
                    }

                    _device = value;

                    // subscribe new event handlers
                    csp = _device as IConnectionSettingsProvider;
                    if (csp != null)
                    {
                        // Only devices that implement IConnectionSettingsProvider report address
                        // changes; others get no subscription.
                        csp.Settings.ConnectionSettingsChanged += OnCommsAddressChanged;
                    }
                    // IsDefaultTcpPort is derived from Device, so both must be raised together.
                    RaisePropertyChanged(() => Device);
                    RaisePropertyChanged(() => IsDefaultTcpPort);
                    RaisePropertyChanged(() => IsProjectDrive);
                }
            }
        }

        /// <summary>
        /// True whenever a device is set, whatever its type or online state.
        /// </summary>
        public bool IsProjectDrive => _device != null;

        /// <summary>
        /// Returns true if this device is using a TCP communications address and the port number 
        /// is other than the default Unidrive M Ethernet port number
        /// </summary>
        public bool IsDefaultTcpPort => Device is IConnectionSettingsProvider settings && settings.Settings.Address.TcpPort != 0 && settings.Settings.Address.TcpPort != 6160;

        /// <summary>
        /// Command to launch the communications address editor
        /// </summary>
        public ICommand LaunchCommsEditorCommand => _launchCommsEditorCommand ??
                                                    (_launchCommsEditorCommand =
                                                                new DelegateCommand(LaunchCommsEditor, CanLaunchCommsEditor));

        #endregion Properties

        #region Methods

        /// <summary>
        /// Launch the communications address editor
        /// </summary>
        private void LaunchCommsEditor()
        {
            // With no ICommandManager registered, or no command by this name, nothing runs and no
            // refresh is raised.
            var commandManager = IoC.TryGetInstance<ICommandManager>();
            var command = commandManager?.GetCommandByName("ChangeDriveConnectionSettingsCommand");

            if (command != null)
            {
                // The refresh after Execute covers editors that change the address without raising
                // ConnectionSettingsChanged.
                command.Execute(new CommandContext(this, Device));

                // ensure refreshed
                UpdateDeviceCommsSettings();
            }
        }

        /// <summary>
        /// Check the parameters before executing the command.
        /// </summary>
        /// <returns>true if all is fine</returns>
        private bool CanLaunchCommsEditor()
        {
            // The editor only opens for a set device that is not online, so the address cannot be
            // changed during a live connection.
            return _device != null && Device.OnlineState != FenveZa.Common.Devices.OnlineState.Online;
        }

        /// <summary>
        /// Updates the model to the latest values in the drive.
        /// </summary>
        private void UpdateDeviceCommsSettings()
        {
            RaisePropertyChanged(() => Device);
            RaisePropertyChanged(() => IsDefaultTcpPort);
        }

        private void OnCommsAddressChanged(object sender, EventArgs e)
        {
            UpdateDeviceCommsSettings();
        }

        #endregion Methods
    }
}
