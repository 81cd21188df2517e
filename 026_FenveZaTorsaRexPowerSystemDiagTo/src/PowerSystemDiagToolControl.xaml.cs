using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.PowerSystemDiagTool
{
    /// <summary>
    /// Power system diagnostic tool control
    /// </summary>
    public partial class PowerSystemDiagToolControl : UserControl, ToolInterface
    {
        /// <summary>
        /// One instance for the control's lifetime; Refresh clears its list before discovering
        /// again so entries are not duplicated.
        /// </summary>
        private readonly PowerSystemDiscovery _powerSystemDiscovery = new PowerSystemDiscovery();

        // Communication class
        private DriveAccess Comms { get; set; } = new DriveAccess();

        public PowerSystemDiagToolControl()
        {
            InitializeComponent();
        }

        public void Close()
        {
        }

        public void SetCommandLineArguments(string[] Arg)
        {
        }

        public string GetVersion()
        {
            // Reports the file version of this assembly, not the drive's firmware version.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        public void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate,
            int nodeAddress)
        {
            Comms.DefineCommsSettings(EthernetConnection, IPAddress, ComPortNumber, BaudRate, nodeAddress);
        }

        public void DriveOnLine(bool OnLine)
        {
            // Discovery reads this flag on load and on Refresh, so it must be set before either to
            // take effect.
            Comms.DriveOnlineInConnect = OnLine;
        }

        public bool IsApplicationActive()
        {
            return false;
        }

        /// <summary>
        /// Main form loading event, executes after components in the form have been initialized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Loaded(object sender, RoutedEventArgs e)
        {
            _powerSystemDiscovery.IdentifyPowerNodes(this, Comms);
        }

        /// <summary>
        /// Event handler when power system tree view has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PowerSystemTreeView_SelectedItemChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            // The cast relies on the tree holding only PowerNode items, which discovery supplies.
            var selectedPowerNode = (PowerNode)PowerSystemTreeView.SelectedItem;

            if (selectedPowerNode == null)
            {
                // No selection
                ParameterDataGrid.DataContext = null;
                PowerNodePath.Text = string.Empty;
                return;
            }

            // Selected power node
            ParameterDataGrid.DataContext = selectedPowerNode.PowerNodeParameterData;
            // For a real part the path gets the part's own name appended, e.g. "\Parallel
            // Interface 1" plus "Power Module"; status nodes hold their message in the path and
            // show it unchanged.
            PowerNodePath.Text = selectedPowerNode.TypeOfPowerNode != PowerNodeType.None
                ? $@"{selectedPowerNode.PowerNodePath}\{selectedPowerNode.PowerNodeName}"
                : selectedPowerNode.PowerNodePath;
        }

        /// <summary>
        /// Refresh button click event, rediscover and rebuild the power node layout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext is cleared first so the tree drops the old list before it is emptied
            // and filled again.
            PowerSystemTreeView.DataContext = null;
            _powerSystemDiscovery.PowerNodes.Clear();
            PowerNodePath.Text = string.Empty;
            _powerSystemDiscovery.IdentifyPowerNodes(this, Comms);
        }

        /// <summary>
        /// Help button click event, show help file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // The help PDF is looked up next to this assembly under HelpFiles.
            var directoryName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                "HelpFiles\\PowerSystemDiagnosticToolHelp.pdf");
            // Process.Start on a file path opens it with the program the shell associates with PDF
            // files.
            Process.Start(directoryName);
        }
    }
}
