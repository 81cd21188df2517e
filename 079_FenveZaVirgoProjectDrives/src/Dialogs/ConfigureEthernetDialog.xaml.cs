using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using FenveZa.Comms.Helpers;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Slots;
using FenveZa.Utils.AddressFormat;
using FenveZa.Virgo.Project.Drives.Contexts;
using FenveZa.Virgo.Project.Drives.Extensions;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Dialogs
{
	/// <summary>
	/// Interaction logic for ConfigureEthernetDialog.xaml
	/// </summary>
	public partial class ConfigureEthernetDialog : RibbonWindow, INotifyPropertyChanged
	{
		/// <summary>
		/// Menu number searched on each slot's device; a slot qualifies only if this menu has an
		/// "IpAddress" parameter.
		/// </summary>
		private const int EthernetConfigMenu = 2;

		private EthernetAddressUpdater _addressUpdater;
		private string _statusCaption;
		private bool _configurationInProgress;
		private ActionButton _okOrAssign;
		private AvailableButtons _availableButtons;
		private IPAddress _ipAddress;
		private bool _autostart;

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		// The action performed by the OK / Assign button
		private enum ActionButton
		{
			/// <summary>
			/// Close the window.
			/// </summary>
			Ok,
			/// <summary>
			/// Start the address assignment process.
			/// </summary>
			Assign
		}

		// Buttons to include in the dialog window
		private enum AvailableButtons
		{
			OkAndCancel,
			OkOnly,
			CancelOnly,
			None
		}

		/// <summary>
		/// The button caption derives from this value, so a change raises OkAssignButtonText.
		/// </summary>
		private ActionButton OkOrAssign
		{
			get => _okOrAssign;
			set
			{
				if (_okOrAssign != value)
				{
					_okOrAssign = value;
					OnPropertyChanged(nameof(OkAssignButtonText));
				}
			}
		}

		/// <inheritdoc/>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets a collection of available comms options
		/// </summary>
		public IEnumerable<EthernetCommsOptionContext> CommsOptions { get; }

		/// <summary>
		/// Gets or sets an Ethernet option. Will be <see langword="null"/> when no options
		/// are available.
		/// </summary>
		public EthernetCommsOptionContext SelectedCommsOption { get; set; }

		/// <summary>
		/// Gets a value determining whether to show comms options selection as the address
		/// is not configured correctly.
		/// </summary>
		public bool ShowCommsOptionSelection => CommsOptions is not null;

		/// <summary>
		/// Gets a string that shows the current state of progress or issues
		/// </summary>
		public string StatusCaption
		{
			get => _statusCaption;
			private set
			{
				if (_statusCaption == value)
				{
					return;
				}
				_statusCaption = value;
				OnPropertyChanged(nameof(StatusCaption));
			}
		}

		/// <summary>
		/// Gets a value indicating whether a configuration process is currently in progress.
		/// </summary>
		public bool ConfigurationInProgress
		{
			get => _configurationInProgress;
			private set
			{
				if (_configurationInProgress == value)
				{
					return;
				}

				_configurationInProgress = value;
				OnPropertyChanged(nameof(ConfigurationInProgress));
			}
		}

		/// <summary>
		/// Gets text to show on the OK / Assign button depending on whether an address update is required.
		/// </summary>
		public string OkAssignButtonText
		{
			get => OkOrAssign == ActionButton.Ok ? "OK" : "Assign address";
		}

		/// <summary>
		/// Gets a value indicating whether to show the OK button.
		/// </summary>
		public bool ShowOkButton
		{
			get => _availableButtons == AvailableButtons.OkAndCancel || _availableButtons == AvailableButtons.OkOnly;
		}

		/// <summary>
		/// Gets a value indicating whether to show the Cancel button.
		/// </summary>
		public bool ShowCancelButton
		{
			get => _availableButtons == AvailableButtons.OkAndCancel || _availableButtons == AvailableButtons.CancelOnly;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="ConfigureEthernetDialog"/> class.
		/// </summary>
		/// <param name="commsAddress">A valid CommsAddress containing the comms link IP address supplied on start-up. The
		/// selected Ethernet address will be updated is the matching IP address is found on one of the options.</param>
		/// <param name="device">A top level IDevice.</param>
		/// <exception cref="ArgumentException">The <paramref name="commsAddress"/> supplied is not an Ethernet/IP address.</exception>
		public ConfigureEthernetDialog(CommsAddress commsAddress, IDevice device)
		{
			InitializeComponent();
			DataContext = this;

			if (commsAddress.IsIPAddress == false)
			{
				throw new ArgumentException($"Invalid address type for Ethernet configuration ({commsAddress.Protocol})");
			}

			// Assignment is deferred to Loaded when _autostart is set, so it starts only once the
			// window is shown.
			Loaded += OnInitialised;
			Closing += OnConfigureEthernetDialog_Closing;

			_ipAddress = commsAddress.NetIPAddress;
			SetAvailableButtons(AvailableButtons.OkOnly);

			// A null device leaves this null and ends in the "No Ethernet options" caption.
			var ethernetSlots = device?.Slots.Where(s =>
			{
				var drive = s.Device;
				return drive?.Type == DeviceType.ESP && drive.Menu(EthernetConfigMenu)?.Parameter("IpAddress") is not null;
			});

			if (ethernetSlots is not null && ethernetSlots.Any())
			{
				_addressUpdater = new EthernetAddressUpdater();
				_addressUpdater.Completed += OnAddressUpdater_Completed;

				// A single qualifying slot is selected without checking its IP address, and
				// assignment then starts automatically.
				if (ethernetSlots.Count() == 1)
				{
					SelectedCommsOption = new EthernetCommsOptionContext(ethernetSlots.First());
				}
				else
				{
					var commsOptions = new List<EthernetCommsOptionContext>();
					// Ordered by slot type so the option list has a stable order.
					foreach (var slot in ethernetSlots.OrderBy(s => s.SlotType))
					{
						commsOptions.Add(new EthernetCommsOptionContext(slot));
					}

					// Options already holding the connection IP. One match is selected outright;
					// several matches restrict the choice to those; no match offers every option.
					var currentIPAddressComms = commsOptions.Where(o => o.IPAddress.Equals(_ipAddress));
					if (currentIPAddressComms is not null && currentIPAddressComms.Any())
					{
						if (currentIPAddressComms.Count() == 1)
						{
							SelectedCommsOption = currentIPAddressComms.First();
						}
						else
						{
							CommsOptions = new List<EthernetCommsOptionContext>(currentIPAddressComms);
						}
					}
					else
					{
						CommsOptions = commsOptions;
					}
				}

				// True exactly when CommsOptions was set above, i.e. when the user must choose.
				if (ShowCommsOptionSelection)
				{
					// Set the default selected option to be the onboard Ethernet (if it exists)
					SelectedCommsOption = CommsOptions.FirstOrDefault(o => o.IsOnboard) ??
						CommsOptions.First();

					// Update the caption as there is a conflicting IP address
					SetMultiOptionSelectionDefaults();
				}
				else
				{
					// Hide the options as a clear mapping to a device was found up-front
					SetAvailableButtons(AvailableButtons.None);
					// Read by OnInitialised when the window loads.
					_autostart = true;
				}
			}
			else
			{
				StatusCaption = "No Ethernet options available on drive";
			}
		}

		/// <summary>
		/// Every outcome ends with only the OK button shown and the button acting as OK.
		/// </summary>
		private void OnAddressUpdater_Completed(object sender, AddressUpdateCompletedEventArgs e)
		{
			if (e.Result == AddressUpdateResult.Success)
			{
				StatusCaption = "Saving parameters on device";
				if (_addressUpdater.DoNVSave(_ipAddress))
				{
					SelectedCommsOption.SetDeviceCommsParameters(_ipAddress);
					// Must be cleared before setting DialogResult, because the Closing handler
					// cancels the close while configuration is in progress.
					ConfigurationInProgress = false;
					StatusCaption = "Ethernet configuration successfully applied";
					Application.Current.Dispatcher.Invoke(() => DialogResult = true);
				}
				else
				{
					StatusCaption = "Unable to save parameters. Go online and click Save to commit IP address configuration";
				}
			}
			else
			{
				StatusCaption = string.Format("IP address configuration failed ({0})", e.Result);
			}

			OkOrAssign = ActionButton.Ok;
			SetAvailableButtons(AvailableButtons.OkOnly);
			ConfigurationInProgress = false;
		}

		/// <summary>
		/// Either way the chosen option receives the connection IP. With Assign, it is also written
		/// to the device.
		/// </summary>
		private void OnOkAssignAddress(object sender, RoutedEventArgs e)
		{
			if (OkOrAssign == ActionButton.Ok)
			{
				// No need to do anything since the IP address hasn't been changed
				if (SelectedCommsOption is not null)
				{
					// Supports the case where one of the options may have been chosen from a multi selection situation
					SelectedCommsOption.SetDeviceCommsParameters(_ipAddress);
				}

				DialogResult = true;
			}
			else
			{
				AssignAddress();
			}
		}

		/// <summary>
		/// CheckMACAddress overwrites StatusCaption. An option with no MAC falls back to OK and
		/// Cancel.
		/// </summary>
		private void OnSelectedCommsOptionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (CheckMACAddress())
			{
				SetMultiOptionSelectionDefaults();
			}
			else
			{
				// Assignment isn't possible in this situation
				OkOrAssign = ActionButton.Ok;
				SetAvailableButtons(AvailableButtons.OkAndCancel);
			}
		}

		private void OnInitialised(object sender, RoutedEventArgs e)
		{
			if (_autostart)
			{
				AssignAddress();
			}
		}

		/// <summary>
		/// This also blocks Cancel and the title bar close while the update runs.
		/// </summary>
		private void OnConfigureEthernetDialog_Closing(object sender, CancelEventArgs e)
		{
			if (ConfigurationInProgress)
			{
				e.Cancel = true;
			}
		}

		private void AssignAddress()
		{
			if (CheckMACAddress())
			{
				// The MAC is held as a number. It is formatted with colons, which are converted to
				// hyphens before parsing. A null result means it could not be parsed.
				var address = MacAddressFormat.ULongToMacAddress(SelectedCommsOption.MACAddress).Replace(':', '-').TryParseToPhysicalAddress();
				if (address is not null)
				{
					ConfigurationInProgress = true;
					StatusCaption = "Configuring address. Please wait...";

					// Only the IP address changes, to the connection's. The netmask and gateway
					// keep the option's own values. The result arrives through Completed.
					_addressUpdater.UpdateAddress(
						AddressUpdateOptions.SetIPAddress,
						null,
						address,
						false,
						_ipAddress,
						SelectedCommsOption.NetMask,
						SelectedCommsOption.GatewayAddress);
				}
				else
				{
					StatusCaption = $"MAC address invalid. {Strings.SR.ConfigureEthernetOfflineDeviceOnly}";
				}
			}

			// Assignment did not start (zero or unparseable MAC), so only OK and Cancel remain.
			if (!ConfigurationInProgress)
			{
				OkOrAssign = ActionButton.Ok;
				SetAvailableButtons(AvailableButtons.OkAndCancel);
			}
		}

		/// <summary>
		/// Requires SelectedCommsOption to be non-null. A MAC of zero means none is set. On success
		/// the status caption is cleared.
		/// </summary>
		private bool CheckMACAddress()
		{
			if (SelectedCommsOption.MACAddress == 0)
			{
				StatusCaption = $"No MAC address is set so IP configuration cannot be configured on the device. {Strings.SR.ConfigureEthernetOfflineDeviceOnly}";
				return false;
			}

			StatusCaption = string.Empty;
			return true;
		}

		private void SetMultiOptionSelectionDefaults()
		{
			OkOrAssign = ActionButton.Assign;
			SetAvailableButtons(AvailableButtons.OkAndCancel);
			StatusCaption = "Current IP address is set on multiple or none of the Ethernet modules available. Please select connected option.";
		}

		/// <summary>
		/// Both visibility properties derive from this value, so both are raised.
		/// </summary>
		private void SetAvailableButtons(AvailableButtons buttons)
		{
			_availableButtons = buttons;
			OnPropertyChanged(nameof(ShowOkButton));
			OnPropertyChanged(nameof(ShowCancelButton));
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
