/*
 * Hosts the drive configuration view for one workspace drive and exposes a Title and an
 * AllowHardwareChanges flag for binding. The constructor builds the XAML tree and turns each
 * DisplayName change on the drive's device into a Title change. It also evaluates
 * AllowHardwareChanges once, and OnOnlineStateChanged evaluates it again each time the online
 * state changes.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.DriveConfiguration
{
	using System.Threading.Tasks;
	using System.Windows;

    using Common;
    using Common.Devices;

    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.Controls;
    using FenveZa.Setup.Workspaces.DriveSetup.Controls;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    /// <summary>
    /// Interaction logic for DriveConfigurationTool.xaml
    /// </summary>
    public partial class DriveConfigurationTool : ToolUserControl
	{
        #region Private Fields

        private bool _allowHardwareChanges;

		#endregion
		
		#region Public Properties

        /// <summary>
        /// The null-conditional parts become null, and string concatenation treats null as empty.
        /// With DisplayName "A" and DeviceName "B", the result is the resource text followed by " -
        /// A (B)".
        /// </summary>
        public string Title => SR.DriveConfigTitle + " - " + Device?.DisplayName + " (" + Device?.Classifier?.DeviceName + ")";

        public bool AllowHardwareChanges
        {
	        get => _allowHardwareChanges;
	        set
	        {
		        // Skipping equal values keeps PropertyChanged from firing when nothing changed.
		        if (value == _allowHardwareChanges)
			        return;
		        _allowHardwareChanges = value;
		        OnPropertyChanged("AllowHardwareChanges");
	        }
        }

        #endregion

        public DriveConfigurationTool(DriveConfigurationToolInfo toolInfo) : base(toolInfo)
        {
	        InitializeComponent();
			
			toolInfo.WorkspaceDrive.Device.PropertyChanged += (sender, args) =>
		    {
			    if (args.PropertyName == "DisplayName")
			    {
				    OnPropertyChanged("Title");
			    }
		    };
			
			CheckOnlineStatus();
        }

        protected override Task OnOnlineStateChanged(object sender, OnlineState state)
        {
            CheckOnlineStatus();
            return base.OnOnlineStateChanged(sender, state);
        }

        private void CheckOnlineStatus()
        {
            // This is true only while the device's values come from an IParameterFile; any other
            // provider, including null, makes it false.
            AllowHardwareChanges = Device.ValueProvider is FenveZa.Parameters.IParameterFile;
		}

        private void OnSetupDriveDefaultClick(object sender, RoutedEventArgs e)
		{
            var workspaceDrive = ToolInfo?.WorkspaceDrive;
            // If there is no ToolInfo or no WorkspaceDrive, nothing is shown; otherwise a modal
            // dialog runs workspaceDrive.Default() as its action.
            if (workspaceDrive != null)
                new ActionDialog(SR.DefaultDialogText,
                            () => { return workspaceDrive.Default(); },
                            SR.DefaultDialogTitle).ShowDialog();

		}
	}
}
