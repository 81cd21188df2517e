/*
 * Code-behind for the EtherCAT option dashboard, which shows live diagnostic parameters for an
 * option device and offers reset, help, ESI-folder and object-viewer actions. The constructor
 * finds the matching object viewer tool info among the workspace tools, resolves the reset and
 * help commands, and then builds the view. OnDeviceChanged stops monitoring the previous
 * parameters before it looks up and monitors the new device's parameters. A PropertyChanged
 * handler on the station alias parameter keeps DeviceIDString current until OnControlClosed
 * detaches it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using DT=FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT.Commands;
using ST=FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
	/// <summary>
	/// Interaction logic for EtherCATOptionDashboard.xaml
	/// </summary>
    public partial class EtherCATOptionDashboard
	{
		#region Private fields

		/// <summary>
		/// Set only when the provider has a reset command that reports itself available for this
		/// device; if it stays null, CanResetDevice keeps ResetCommand disabled.
		/// </summary>
		private IToolCommand _resetDeviceCommand;
		private IToolCommand _parameterReferenceGuideCommand;
		private String _deviceIDString;
		private IWorkspaceDrive _workspaceDrive;
		private IDevice _device;
		private IParameter _diagnosticModuleStatus;
		private IParameter _diagnosticRunStatus;
		private IParameter _diagnosticAlarmBits;
		private IParameter _diagnosticDeviceID;
		private EtherCATObjectViewerToolInfo _canopenViewer;
		#endregion

		public override Boolean EnforceDriveDisabled => false;

		 public IParameter DiagnosticModuleStatus
		{
			get { return _diagnosticModuleStatus; }
		    // Each of these setters skips the change notification when the same parameter is
		    // assigned again, so bindings refresh only on a real change.
		    private set
			{
			    if (Equals(value, _diagnosticModuleStatus)) return;
			    _diagnosticModuleStatus = value;
			    OnPropertyChanged(nameof(DiagnosticModuleStatus));
			}
		}

		 public IParameter DiagnosticRunStatus
		{
			get { return _diagnosticRunStatus; }
		    private set
			{
			    if (Equals(value, _diagnosticRunStatus)) return;
			    _diagnosticRunStatus = value;
			    OnPropertyChanged(nameof(DiagnosticRunStatus));
			}
		}

		 public IParameter DiagnosticAlarmBits
		{
			get { return _diagnosticAlarmBits; }
		    private set
			{
			    if (Equals(value, _diagnosticAlarmBits)) return;
			    _diagnosticAlarmBits = value;
			    OnPropertyChanged(nameof(DiagnosticAlarmBits));
			}
		}

		 public IParameter DiagnosticDeviceID
		{
			get { return _diagnosticDeviceID; }
		    private set
			{
			    if (Equals(value, _diagnosticDeviceID)) return;
		        // The display string is refreshed before the field changes; a null parameter makes
		        // the whole expression null, and that null is stored.
		        DeviceIDString = value?.Value.ToString();
			    _diagnosticDeviceID = value;
			    OnPropertyChanged(nameof(DiagnosticDeviceID));
			}
		}

		 public String DeviceIDString
		{
			get { return _deviceIDString; }
		    private set
			{
				// An alias of "0" is shown as the no-explicit-ID resource text. Any other string,
				// including null, is stored as given, and the notification fires on every
				// assignment.
				_deviceIDString = value == "0" ? 
					SR.EtherCATDashboardNoExplicitIDString : 
					value;
				OnPropertyChanged(nameof(DeviceIDString));
			}
		}

		public ICommand ResetCommand { get; }

		public ICommand ShowHelpCommand { get; }

		public ICommand OpenEsiFolderCommand { get; }

		/// <summary>
		/// Null when the workspace has no object viewer info for this option; the open-viewer
		/// button then does nothing.
		/// </summary>
		public EtherCATObjectViewerToolInfo CANopenViewer
		{
			get { return _canopenViewer; }
		    private set
			{
			    if (Equals(value, _canopenViewer)) return;
			    _canopenViewer = value;
			    OnPropertyChanged(nameof(CANopenViewer));
			}
		}

        /// <summary>
        /// Monitoring is switched off on every current parameter before new ones are resolved, so
        /// the old device is no longer monitored. Each parameter that exists on the new device is
        /// then monitored, and finally the base runs.
        /// </summary>
        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if(DiagnosticModuleStatus != null)
            {
                DiagnosticModuleStatus.SetMonitoring(this, false);
            }

	        if (DiagnosticRunStatus != null)
	        {
		        DiagnosticRunStatus.SetMonitoring(this, false);
	        }

	        if (DiagnosticAlarmBits != null)
	        {
		        DiagnosticAlarmBits.SetMonitoring(this, false);
	        }

            if(DiagnosticDeviceID != null)
            {
                DiagnosticDeviceID.SetMonitoring(this, false);

                // Unsubscribing here keeps the old alias parameter from rewriting the display
                // string after the switch.
                DiagnosticDeviceID.PropertyChanged -= DiagnosticDeviceID_PropertyChanged;
            }

            // With a null new device, all monitoring stays off and the properties keep their old
            // references.
            if(newDevice != null)
            {
				// Module status and station alias are read from the option setup menu, while run
				// status and alarm bits come straight from the device. Without a menu, only the
				// latter two are refreshed.
				var settingsMenu = DeviceControlsHelper.GetOptionSetupMenu(newDevice);

                if (settingsMenu != null)
                {
                    //Monitor module status parameter for updates
		            DiagnosticModuleStatus = settingsMenu.Parameter(6);
					// The lookup by number may find nothing, hence the null-conditional call.
					DiagnosticModuleStatus?.SetMonitoring(this, true);

		            //Monitor device id for updates
		            DiagnosticDeviceID = settingsMenu.Parameter("ConfiguredStationAlias");
		            if (DiagnosticDeviceID != null)
		            {
			            DiagnosticDeviceID.SetMonitoring(this, true);

			            // The subscription lets alias changes reach DeviceIDString without another
			            // assignment of the property.
			            DiagnosticDeviceID.PropertyChanged += DiagnosticDeviceID_PropertyChanged;
		            }
				}

			    //Monitor run status
		        DiagnosticRunStatus = newDevice.Parameter("EthercatRunIndicator");
			    DiagnosticRunStatus?.SetMonitoring(this, true);

			    //Monitor alarm bits
		        DiagnosticAlarmBits = newDevice.Parameter("AlarmModuleBits");
			    DiagnosticAlarmBits?.SetMonitoring(this, true);
            }

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// Detaches the alias handler so the closed control stops reacting to parameter changes.
        /// </summary>
        public override void OnControlClosed()
        {
            if (DiagnosticDeviceID != null)
            {
                DiagnosticDeviceID.PropertyChanged -= DiagnosticDeviceID_PropertyChanged;
            }

            base.OnControlClosed();
        }

        private void DiagnosticDeviceID_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires on any property change of the parameter, whatever its name, and re-renders the
            // string from Value.Value.
            DeviceIDString = DiagnosticDeviceID.Value.Value.ToString();
        }

        /// <summary>
        /// Fields, the viewer lookup and the commands are all set before InitializeComponent, so
        /// they already exist when the XAML is loaded.
        /// </summary>
        public EtherCATOptionDashboard(IToolInfo toolInfo, IDevice option)
			: base(toolInfo, option)
		{
			_workspaceDrive = toolInfo.WorkspaceDrive;
			_device = option;
			// A tool info matches only if it has this type and its Context is this same option
			// instance; the first match wins.
			CANopenViewer = _workspaceDrive.Tools.Tools.FirstOrDefault(t => t is EtherCATObjectViewerToolInfo && t.Context == option) as EtherCATObjectViewerToolInfo;
			AddCommands();

			ResetCommand = new DelegateCommand(ResetDevice, CanResetDevice);
			_parameterReferenceGuideCommand = Core.CommandProvider.GetCommand("Virgo.UI.Views.GT8.DriveHelpView");
			ShowHelpCommand = new DelegateCommand(ShowHelp);
			OpenEsiFolderCommand = new DT.OpenEsiFolderCommand().Command;

			InitializeComponent();
		}

		private void AddCommands()
		{
			var resetDeviceCommand = Core.CommandProvider.GetCommand("ResetDeviceCommand");
			if(resetDeviceCommand != null && resetDeviceCommand.IsAvailable(_device))
			{
				_resetDeviceCommand = resetDeviceCommand;
			}
		}
		
		private void OnButtonClicked_OpenCANObjectViewer(Object sender, RoutedEventArgs e)
		{
			if(_workspaceDrive != null && CANopenViewer != null)
			{
				_workspaceDrive.OpenTool(CANopenViewer);
			}
		}

		private void ResetDevice()
		{
			// Runs the shared reset command with the option device as parameter. The binding
			// normally invokes this only after CanResetDevice returned true, which requires
			// _resetDeviceCommand to be set.
			_resetDeviceCommand.Command.Execute(_device);
		}

		private Boolean CanResetDevice()
		{
			// True only while the option is connected and a reset command was found.
			return _device != null && (_device.OnlineState == OnlineState.Connected) && _resetDeviceCommand != null;
		}

		private void ShowHelp()
		{
			// Runs the help view command looked up by name in the constructor, passing the option
			// device.
			_parameterReferenceGuideCommand.Command.Execute(_device);
		}
	}
}
