using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using FenveZa.TorsaRex.Common;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// Interaction logic for EncoderCommsToolControl.xaml
    /// </summary>
    public partial class EncoderCommsToolControl : UserControl, ToolInterface
    {
        private readonly DriveInteraction _driveInteraction;

        private CancellationTokenSource _cancelToken;

        private DriveAccess Comms { get; set; } = new DriveAccess();

        // names of the device types displayed in the device type selection
        private readonly string[] DeviceTypeList = new string[]
        {
            "SC EnDat (EnDat 2.1)",
            "EnDat (EnDat 2.2)",
            "BiSS or SC BiSS",
            "SC Hiperface",
            "SMART-ABS/Sankyo",
            "EnDat 3"
        };

        /// <summary>
        /// Parallel to DeviceTypeList: the device type selection index picks the control shown
        /// here, so both arrays must keep the same order and length.
        /// </summary>
        private readonly IDeviceTypeUserControlInterface[] DeviceTypeInterfaces = new IDeviceTypeUserControlInterface[]
        {
            new SCEnDatControl(),
            new EnDatControl(),
            new BiSSControl(),
            new HiperfaceControl(),
            new SmartABSSankyoControl(),
            new EnDat3Control()
        };

        /// <summary>
        /// Indexed by DeviceTypes cast to int and by the device type selection index, so the order
        /// must line up with both DeviceTypeInterfaces and the DeviceTypes values.
        /// </summary>
        private readonly IEncoderCommsInterface[] EncoderCommsInterfaces = new IEncoderCommsInterface[]
        {
            new EnDatComms(false),                       // SC encoders
            new EnDatComms(true),                               // EnDat 2.1 and EnDat 2.2 encoders
            new BiSSComms(),                            // BiSS and SC BiSS encoders
            new HiperfaceComms(),                       // SC Hiperface encoders
            new SmartABSSankyoComms(),                  // SMART-ABS/Sankyo
            new EnDat3Comms()                           // EnDat 3.0
        };

        public class XmlStorage
        {
            public string Title;
            public int[] Menu;
            public int[] Parameter;
            public int[] Value;
        }

        private enum SelectedTool
        {
            ElectronicNameplate = 0,
            EncoderComms = 1
        }

        // settings displayed in the data grid for the nameplate parameters
        private ObservableCollection<DataGridData> _dataGridData { get; } = new ObservableCollection<DataGridData>();
        public bool IsInterfaceActive{ get; set; }

        // storage space when saving/loading nameplate parameter values to file
        private XmlStorage _xmlStorage = new XmlStorage();

        /// <summary>
        /// Constructor for EncoderCommsToolControl
        /// </summary>
        public EncoderCommsToolControl()
        {

            InitializeComponent();

            // Create a new instance of the DriveInteraction class
            _driveInteraction = new DriveInteraction();

            // set the items source for the data grid
            NameplateParameterDataGrid.ItemsSource = _dataGridData;

            // load saved settings
            // load the selected nameplate tool
            ToolSelect.SelectedIndex = 0; // need to do first as this initiates load of form settings values

            OutputTypeSelect.SelectedIndex = 0;

            // create elements for selection of the position feedback interface to be used
            PositionFBInterfaceSelect.SelectedIndex = Properties.Settings.Default.PosFeedbackInterfaceSelected;

            // load the datagrid form settings values
            if (Properties.Settings.Default.DataGridMenuNumber != null)
            {
                // One row per saved record, with columns for menu, parameter and value. The three
                // saved arrays are read by the same index, so they must all be the same length.
                var nameplateSettingsRecords = new int[Properties.Settings.Default.DataGridMenuNumber.Length, 3];

                for (var record = 0; record < Properties.Settings.Default.DataGridMenuNumber.Length; record++)
                {
                    nameplateSettingsRecords[record, 0] = Properties.Settings.Default.DataGridMenuNumber[record];
                    nameplateSettingsRecords[record, 1] = Properties.Settings.Default.DataGridParameterNumber[record];
                    nameplateSettingsRecords[record, 2] = Properties.Settings.Default.DataGridParameterValue[record];
                }

                UpdateNameplateParameterDataGrid(nameplateSettingsRecords);
            }

            // create options for user communications function
            DeviceTypeSelect.ItemsSource = DeviceTypeList;

            // Guards against a saved index from a settings file that no longer fits the device
            // list; out-of-range values fall back to the first device type.
            if (Properties.Settings.Default.DeviceTypeSelected < DeviceTypeInterfaces.Length)
            {
                // This assignment also sets the combo box selection.
                // DeviceTypeOrAction_SelectionChanged only swaps the content once the control is
                // loaded, so the content is set here directly.
                EncoderCommsControl.Content = DeviceTypeInterfaces[DeviceTypeSelect.SelectedIndex = Properties.Settings.Default.DeviceTypeSelected];
            }
            else
            {
                DeviceTypeSelect.SelectedIndex = 0;
                EncoderCommsControl.Content = DeviceTypeInterfaces[0];
            }

            // Starts idle, with the action controls enabled and both cancel buttons disabled.
            EnableToolControls(true);
        }

        #region Tool interface

        /// <summary>
        /// Method called when the tool is closed, closes the device type controls and saves the tool settings
        /// </summary>
        public void Close()
        {
            // Each device control is closed before the settings are saved.
            for (var index = 0; index < DeviceTypeInterfaces.Length; index++)
            {
                DeviceTypeInterfaces[index].Close();
            }

            SaveSettings();
        }

        /// <summary>
        /// Method to pass command line arguments to the tool - not used by this tool
        /// </summary>
        /// <param name="Arg"></param>
        public void SetCommandLineArguments(string[] Arg)
        {
        }

        /// <summary>
        /// Method to get the file version of the tool
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        /// <summary>
        /// Method to define the communications settings used to access the drive
        /// </summary>
        public void DefineCommsSettings(bool EthernetConnection, string IPAddress, int ComPortNumber, int BaudRate, int nodeAddress)
        {
            Comms.DefineCommsSettings(EthernetConnection, IPAddress, ComPortNumber, BaudRate, nodeAddress);
        }

        /// <summary>
        /// Method to set the drive online state
        /// </summary>
        /// <param name="OnLine"></param>
        public void DriveOnLine(bool OnLine)
        {
            Comms.DriveOnlineInConnect = OnLine;
        }

        /// <summary>
        /// Method to report whether the tool is currently communicating with the drive
        /// </summary>
        /// <returns></returns>
        public bool IsApplicationActive()
        {
            return IsInterfaceActive;
        }

        /// <summary>
        /// Method to disconnect from the drive
        /// </summary>
        /// <param name="Comms"></param>
        public void DisconnectComms(DriveAccess Comms)
        {
            Comms.DisconnectFromDrive();
        }

        #endregion

        // save tool settings
        private void SaveSettings()
        {
            // save the position feedback interface selected
            Properties.Settings.Default.PosFeedbackInterfaceSelected = PositionFBInterfaceSelect.SelectedIndex;

            // save the data grid form settings
            Properties.Settings.Default.DataGridMenuNumber = GetMenus();
            Properties.Settings.Default.DataGridParameterNumber = GetParameters();
            Properties.Settings.Default.DataGridParameterValue = GetValues();

            // This index is checked against the array length when it is loaded back in the
            // constructor.
            Properties.Settings.Default.DeviceTypeSelected = DeviceTypeSelect.SelectedIndex;

            Properties.Settings.Default.Save();
        }
       
        #region Actions required when a button on the tool is clicked

        /// <summary>
        /// Event handler for the tool selection on the tool
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch ((SelectedTool)ToolSelect.SelectedIndex)
            {
                case SelectedTool.EncoderComms:
                    NameplateControlsStackPanel_Right.Visibility = Visibility.Hidden;
                    NameplateParameterDataGrid.Visibility = Visibility.Hidden;

                    EncoderCommsControlsStackPanel_Upper.Visibility = Visibility.Visible;
                    EncoderCommsControlsStackPanel_Lower.Visibility = Visibility.Visible;
                    EncoderCommsLogTextBox.Visibility = Visibility.Visible;

                    break;

                default:
                    NameplateControlsStackPanel_Right.Visibility = Visibility.Visible;
                    NameplateParameterDataGrid.Visibility = Visibility.Visible;

                    EncoderCommsControlsStackPanel_Upper.Visibility = Visibility.Hidden;
                    EncoderCommsControlsStackPanel_Lower.Visibility= Visibility.Hidden;
                    EncoderCommsLogTextBox.Visibility= Visibility.Hidden;

                    break;
            }
        }

        /// <summary>
        /// Method to manage tool control states when transferring nameplate parameters or executing an encoder comms action
        /// </summary>
        /// <param name="controlsEnabled"></param>
        public void EnableToolControls(bool controlsEnabled)
        {
            // tool selection and settings
            ToolSelect.IsEnabled = controlsEnabled;
            PositionFBInterfaceSelect.IsEnabled = controlsEnabled;

            // nameplate buttons and data grid
            WriteENPButton.IsEnabled = controlsEnabled;
            ReadENPButton.IsEnabled = controlsEnabled;
            LoadFromFileButton.IsEnabled = controlsEnabled;
            SaveToFileButton.IsEnabled = controlsEnabled;
            ClearNameplateParametersButton.IsEnabled = controlsEnabled;
            NameplateParameterDataGrid.IsEnabled = controlsEnabled;
            // Cancel is the inverse of the other controls, so it is only usable while a transfer
            // or action is running.
            CancelButton.IsEnabled = !controlsEnabled;

            // general encoder comms controls
            EncoderCommsControlsStackPanel_Upper.IsEnabled = controlsEnabled;
            EncoderCommsExecuteButton.IsEnabled = controlsEnabled;
            ClearEncoderCommsOutputButton.IsEnabled = controlsEnabled;
            EncoderCommsCancelButton.IsEnabled = !controlsEnabled;
        }

        /// <summary>
        /// Event handler triggered when clicking the Write ENP button. Calls method to set up and initiate the nameplate transfer action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteENPButton_Click(object sender, RoutedEventArgs e)
        {
            SetupAndInitiateNameplateTransfer(EncoderCommands.WriteNameplate);
        }

        /// <summary>
        ///  Event handler triggered when clicking the Read ENP button. Calls method to set up and initiate the nameplate transfer action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadENPButton_Click(object sender, RoutedEventArgs e)
        {
            SetupAndInitiateNameplateTransfer(EncoderCommands.ReadNameplate);
        }

        /// <summary>
        /// Method to set up and initiate a nameplate transfer action
        /// </summary>
        public async void SetupAndInitiateNameplateTransfer(EncoderCommands encoderCommand)
        {
            UpdateNameplateStatusTextBox("Initialising nameplate transfer");
            // Stays null for a read. The encoder action receives null in place of the record
            // array.
            int[,] nameplateParameterData = null;

            if (encoderCommand == EncoderCommands.WriteNameplate)
            {
                // when writing the nameplate data, the nameplate records need to be parsed from the data grid
                UpdateNameplateStatusTextBox("Checking nameplate data");

                // This check runs before the online check, so invalid grid data is reported even
                // when the drive is offline.
                if ((nameplateParameterData = GetNameplateParameters()) == null)
                {
                    UpdateNameplateStatusTextBox("Nameplate data error");
                    return;
                }
            }

            // check the drive is connected/online
            if (!Comms.DriveOnlineInConnect)
            {
                UpdateNameplateStatusTextBox("Drive is not online");
                MessageBox.Show("Drive is not online");
                return;
            }

            Comms.ConnectToDrive();

            // Only the first row's validation state is checked before the grid is cleared.
            if (NameplateParameterDataGrid.ItemContainerGenerator.ContainerFromIndex(0) is DataGridRow row && Validation.GetHasError(row))
            {
                // this clears data in the data grid if there is any - required to allow update of data grid once transfer is complete to succeed
                _dataGridData.Clear();
            }

            EnableToolControls(false);

            // A new source for each action. ActionCompleted disposes it, so it must not be reused
            // after that.
            _cancelToken = new CancellationTokenSource();

            IsInterfaceActive = true;

            // The combo box index is cast straight to FeedbackInterfaces, so the item order in the
            // XAML must match that enum.
            var feedbackInterface = (FeedbackInterfaces)PositionFBInterfaceSelect.SelectedIndex;
            bool status = false;
            bool feedbackInitialised = false;

            // Drive calls run off the UI thread to keep the UI responsive. The awaits return here
            // on the UI thread, so controls can be touched afterwards.
            await Task.Run(() => status = _driveInteraction.GetFeedbackDeviceInitialisationState(Comms, feedbackInterface, out feedbackInitialised));

            if (!status)
            {
                UpdateNameplateStatusTextBox("Drive communications error");
                ActionCompleted();
                return;
            }

            if (!feedbackInitialised)
            {
                UpdateNameplateStatusTextBox("Feedback interface not initialised");
                ActionCompleted();
                return;
            }

            // get device type
            DeviceTypes deviceType = DeviceTypes.None_CommsError;

            await Task.Run(() => deviceType = _driveInteraction.GetDeviceTypeOnSelectedFeedbackInterface(Comms, feedbackInterface));

            if (deviceType == DeviceTypes.None_CommsError)
            {
                UpdateNameplateStatusTextBox("Drive communications error");
                ActionCompleted();
                return;
            }

            // device types below the supported range do not support the nameplate
            if ((int)deviceType < -1)
            {
                UpdateNameplateStatusTextBox("Nameplate not supported");
                ActionCompleted();
                return;
            }

            // valid encoder specified, so execute the action
            await Task.Run(() => EncoderCommsInterfaces[(int)deviceType].PerformEncoderAction(this, Comms, feedbackInterface, encoderCommand, 0, 0, 0, nameplateParameterData, false, _cancelToken.Token));
            ActionCompleted();
        }

        /// <summary>
        /// Method handling post nameplate transfer actions
        /// </summary>
        private void ActionCompleted()
        {
            // Every exit path after ConnectToDrive must go through this method so the drive is
            // disconnected and the controls are enabled again.
            DisconnectComms(Comms);

            IsInterfaceActive = false;

            // dispose of the CancellationTokenSource
            _cancelToken.Dispose();

            EnableToolControls(true);
        }

        /// <summary>
        /// Event handler that responds to either cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Null before the first action starts. After an action completes the source is
                // disposed, which is why ObjectDisposedException is caught.
                _cancelToken?.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // the CancellationTokenSource may already be disposed if the operation were to complete immediately - display nothing.
            }
        }

        /// <summary>
        /// Event handler to load in the nameplate parameters from an xml file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadFromFileButton_Click(object sender, RoutedEventArgs e)
        {
            string path;

            // set up the initial directory to open in the file open dialog
            if ((Properties.Settings.Default.NameplateFilePath != "") && Directory.Exists(Properties.Settings.Default.NameplateFilePath))
            {
                // the stored directory exists on this PC so use it as the initial directory
                path = Properties.Settings.Default.NameplateFilePath;
            }
            else
            {
                // the stored directory doesn't exist so use the default directory, which is user\My Documents
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            var openFileDialog = new OpenFileDialog
            {
                Filter = "XML Files |*.xml" + "|All Files |*.*",
                // use the path specified by the above code as the initial directory to open in the file open dialog
                InitialDirectory = path
            };

            // display the file open dialog and wait for a response
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            // try and read the file and deserialize the XML into the _xmlStorage class object
            try
            {
                var serializer = new XmlSerializer(typeof(XmlStorage));
                // If Deserialize throws, the stream is not closed on that path.
                var fileStream = File.OpenRead(openFileDialog.FileName);

                _xmlStorage = (XmlStorage)serializer.Deserialize(fileStream);
                fileStream.Close();
            }
            catch (Exception exception)
            {
                UpdateNameplateStatusTextBox("Load from file failed: " + exception.Message);
                return;
            }

            // store the directory path for this operation so it can be used as the initial directory for the next operation
            Properties.Settings.Default.NameplateFilePath = Path.GetDirectoryName(openFileDialog.FileName);

            // process the loaded parameters into a 2D array
            var nameplateSettingsRecords = new int[168, 3];

            // limit the number of records loaded to the maximum of 168 nameplate records
            var minimum = _xmlStorage.Menu.Length > 168 ? 168 : _xmlStorage.Menu.Length;

            for (var record = 0; record < minimum; record++)
            {
                nameplateSettingsRecords[record, 0] = _xmlStorage.Menu[record];
                nameplateSettingsRecords[record, 1] = _xmlStorage.Parameter[record];
                nameplateSettingsRecords[record, 2] = _xmlStorage.Value[record];
            }

            UpdateNameplateParameterDataGrid(nameplateSettingsRecords);

            // grid restrictions enabled, so toggle to update the DataGrid 
            NameplateParameterDataGrid.IsEnabled = false;
            NameplateParameterDataGrid.IsEnabled = true;

            UpdateNameplateStatusTextBox("Nameplate loaded from file");

        }

        /// <summary>
        /// Event handler to save the nameplate parameter data to and xml file 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveToFileButton_Click(object sender, RoutedEventArgs e)
        {
            // before getting the data to save check that no errors exist in the data grid - not strictly necessary because data can be seen to be as it will be saved!
            for (var nameplateRecord = 0; nameplateRecord < _dataGridData.Count; nameplateRecord++)
            {

                // Rows that have no generated container, such as rows scrolled out of view, return
                // null and are not checked.
                if (NameplateParameterDataGrid.ItemContainerGenerator.ContainerFromIndex(nameplateRecord) is DataGridRow row && Validation.GetHasError(row))
                {
                    UpdateNameplateStatusTextBox("Save to file failed: Nameplate data error");
                    return;
                }

            }

            string path;


            // set up the initial directory to open in the file save dialog
            if ((Properties.Settings.Default.NameplateFilePath != "") && Directory.Exists(Properties.Settings.Default.NameplateFilePath))
            {
                // the stored directory exists on this PC so use it as the initial directory
                path = Properties.Settings.Default.NameplateFilePath;
            }
            else
            {
                // the stored directory doesn't exist so use the default directory, which is user\My Documents
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            var saveFileDialog = new SaveFileDialog
            {
                Filter = "XML Files |*.xml" + "|All Files |*.*",
                FilterIndex = 1,
                InitialDirectory = path,
                FileName = "Drive Nameplate"

            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }

            // GetMenus, GetParameters and GetValues all build arrays of the same length in the
            // same order, so record i lines up across all three.
            _xmlStorage.Title = "Drive Electronic Nameplate";
            _xmlStorage.Menu = GetMenus();
            _xmlStorage.Parameter = GetParameters();
            _xmlStorage.Value = GetValues();

            try
            {
                var serializer = new XmlSerializer(typeof(XmlStorage));
                var fileStream = File.Create(saveFileDialog.FileName);

                serializer.Serialize(fileStream, _xmlStorage);
                fileStream.Close();
            }
            catch (Exception exception)
            {
                UpdateNameplateStatusTextBox(("Save to file failed: " + exception.Message));
                return;
            }

            UpdateNameplateStatusTextBox("Nameplate saved to file");
        }

        /// <summary>
        /// Event handler to clear all data in the nameplate parameter data grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearNameplateParametersButton_Click(object sender, RoutedEventArgs e)
        {
            _dataGridData.Clear();

            // grid restrictions enabled, so toggle to update the DataGrid (without this the prompt to add a record remains on the screen)
            NameplateParameterDataGrid.IsEnabled = false;
            NameplateParameterDataGrid.IsEnabled = true;
        }

        /// <summary>
        /// Event handler that opens the help file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            var applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var fileName = (Path.Combine(applicationPath, @"HelpFiles\ElectronicNameplateAndEncoderCommsToolHelp.pdf"));
            Process.Start(fileName);
        }

        #endregion
        #region Transfering and obtaining nameplate data between the program and tool memory or the drive

        /// <summary>
        /// Method to update the nameplate status text box
        /// </summary>
        public void UpdateNameplateStatusTextBox(string status)
        {
            // invoke the main dispatcher if this is being called from a thread other a UI thread
            if (!Dispatcher.CheckAccess())
            {
                //asynchronous so doesn't wait for completion of method
                Dispatcher.BeginInvoke(new Action<string>(UpdateNameplateStatusTextBox), status);
            }
            else
            {
                NameplateStatusTextBox.Text = status;
            }
        }

        /// <summary>
        /// Method to get the menu numbers of the nameplate data grid records
        /// </summary>
        /// <returns></returns>
        private int[] GetMenus()
        {
            var menus = new int[_dataGridData.Count];

            for (var index=0; index < _dataGridData.Count; index++)
            {
                menus[index]=_dataGridData[index].Menu;
            }

            return menus;
        }

        /// <summary>
        /// Method to get the parameter numbers of the nameplate data grid records
        /// </summary>
        /// <returns></returns>
        private int[] GetParameters()
        {
            var parameters = new int[_dataGridData.Count];

            for (var index = 0; index < _dataGridData.Count; index++)
            {
                parameters[index]=_dataGridData[index].Parameter;

            }

            return parameters;
        }

        /// <summary>
        /// Method to get the parameter values of the nameplate data grid records
        /// </summary>
        /// <returns></returns>
        private int[] GetValues()
        {
            var parameterValues = new int[_dataGridData.Count];

            for (var index = 0; index < _dataGridData.Count; index++)
            {
                parameterValues[index]=_dataGridData[index].ParameterValue;

            }

            return parameterValues;
        }

        /// <summary>
        /// Method to update the nameplate data grid
        /// </summary>
        /// <param name="nameplateParameterArray"></param>
        public void UpdateNameplateParameterDataGrid(int[,] nameplateParameterArray)
        {
            // invoke the main dispatcher if this is being called from a thread other a UI thread
            if (!Dispatcher.CheckAccess())
            {
                //asynchronous so doesn't wait for completion of method
                Dispatcher.BeginInvoke(new Action<int[,]>(UpdateNameplateParameterDataGrid), nameplateParameterArray);
            }
            else
            {
                // copy up to 168 records into the working array, then add each record with a valid menu and parameter number to the grid

                _dataGridData.Clear();

                // Fixed working size of 168 records with 3 columns; anything past 168 rows or 3
                // columns in the input is ignored.
                var nameplateRecords = new int[168,3];

                for (var row = 0; (row < nameplateParameterArray.GetLength(0) && row < 168); row++)
                {
                    for (var column = 0; (column < nameplateParameterArray.GetLength(1) && column < 3); column++)
                    {
                        nameplateRecords[row, column] = nameplateParameterArray[row, column];
                    }
                }

                // create the grid records
                for (var record = 0; record < 168; record++)
                {
                    /// <summary>
                    /// Records whose menu is outside 1..99 or whose parameter is outside 1..255 are
                    /// dropped. This includes the all-zero rows left over in the 168 slots, so a
                    /// short input array gives no blank rows. Example: {5, 12, 300} is kept, while
                    /// {0, 12, 300} and {5, 256, 1} are skipped.
                    /// </summary>
                    if (nameplateRecords[record, 0] <= 0 || nameplateRecords[record, 0] > 99 || nameplateRecords[record, 1] <= 0 || nameplateRecords[record, 1] > 255) continue;
                    _dataGridData.Add(new DataGridData
                    {
                        Menu = nameplateRecords[record, 0],
                        Parameter = nameplateRecords[record, 1],
                        ParameterValue = nameplateRecords[record, 2]
                    });
                }
            }
        }

        /// <summary>
        /// Method to check and get nameplate parameters, returning a 2D integer array.
        /// </summary>
        /// <returns></returns>
        public int[,] GetNameplateParameters()
        {
            var errorDetected = false;

            // do not allow updates if there are too many nameplate settings
            if (_dataGridData.Count - 1 > 168) //-1 to account for first blank record
            {
                return null;
            }

            var nameplateSettingsRecords = new int[ _dataGridData.Count, 3];

            for (var nameplateRecord = 0; nameplateRecord < _dataGridData.Count; nameplateRecord++)
            {
                var menu = _dataGridData[nameplateRecord].Menu;
                var parameter = _dataGridData[nameplateRecord].Parameter;
                var parameterValue = _dataGridData[nameplateRecord].ParameterValue;

                // Non-short-circuit OR. Both comparisons are plain int tests, so the result
                // matches ||.
                if (menu <= 0 | menu > 99)
                {
                    _dataGridData[nameplateRecord].ErrorMenu = true;
                    errorDetected = true;
                }
                else
                {
                    _dataGridData[nameplateRecord].ErrorMenu = false;
                }

                if (parameter <= 0 | parameter > 255)
                {
                    _dataGridData[nameplateRecord].ErrorParameter = true;
                    errorDetected = true;
                }
                else
                {
                    _dataGridData[nameplateRecord].ErrorParameter = false;
                }
                
                if (NameplateParameterDataGrid.ItemContainerGenerator.ContainerFromIndex(nameplateRecord) is DataGridRow row && Validation.GetHasError(row))
                {
                    errorDetected = true;
                }

                // Once any record has failed, this and all later records are left as zeros in the
                // array. This does no harm because the whole array is discarded when an error is
                // found.
                if (errorDetected) continue;

                nameplateSettingsRecords[nameplateRecord, 0] = menu;
                nameplateSettingsRecords[nameplateRecord, 1] = parameter;
                nameplateSettingsRecords[nameplateRecord, 2] = parameterValue;

            }

            // A null return means at least one record failed a range check or had a binding
            // validation error. The caller treats null as a data error and does not start the
            // transfer.
            return errorDetected ? null : nameplateSettingsRecords;

        }
        #endregion
        #region functionality associated with the encoder communications

        private void DeviceTypeOrAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // update the main panel display based on device type selection
            if (IsLoaded)
            {
                EncoderCommsControl.Content = DeviceTypeInterfaces[DeviceTypeSelect.SelectedIndex];
            }
        }

        /// <summary>
        /// Event handler that executes the selected encoder action 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EncoderCommsExecuteButton_Click(object sender, RoutedEventArgs e)
        {
            SetupAndInitiateEncoderAction();
        }

        /// <summary>
        /// Event handler that clears the data displayed the encoder comms log text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearEncoderCommsOutputButton_Click(object sender, RoutedEventArgs e)
        {
            EncoderCommsLogTextBox.Clear();
        }

        /// <summary>
        /// Method to append a string of text into the encoder comms log text box
        /// </summary>
        /// <param name="message"></param>
        /// <param name="overWrite"></param>
        /// <param name="lineFeed"></param>
        public void UpdateEncoderCommsOutputTextBox(string message, bool overWrite = false, bool lineFeed = true)
        {
            // invoke the main dispatcher if this is being called from a thread other a UI thread
            if (!Dispatcher.CheckAccess())
            {
                //asynchronous so doesn't wait for completion of method
                Dispatcher.BeginInvoke(new Action<string, bool, bool>(UpdateEncoderCommsOutputTextBox), message, overWrite, lineFeed);
            }
            else
            {
                // Replaces the last line of the log with the new message, so a repeated error does
                // not keep adding lines. This only happens when the log holds more than one line;
                // otherwise the message is appended.
                if(overWrite && EncoderCommsLogTextBox.LineCount >1)
                {
                    // processing error. The last line is overwritten with the new error, which protects against repetitions of the same error overflowing the log.
                    int lines = EncoderCommsLogTextBox.LineCount;

                    var allLines = new string[lines];

                    // GetLineText keeps each line's own line break, so joining with an empty
                    // separator rebuilds the original text.
                    for (int line = 0; line < lines -1; line++)
                    {
                        allLines[line] = EncoderCommsLogTextBox.GetLineText(line);
                    }

                    allLines[lines - 1] = message;

                    EncoderCommsLogTextBox.Text = String.Join("", allLines);

                    return;
                }

                if (lineFeed)
                {
                    EncoderCommsLogTextBox.AppendText(message + Environment.NewLine);
                }
                else
                {
                    EncoderCommsLogTextBox.AppendText(message);
                }
            }
        }

        private void EncoderCommsLogTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            EncoderCommsLogTextBox.ScrollToEnd();
        }

        /// <summary>
        /// Method to set up and Initiate the encoder action
        /// </summary>
        public async void SetupAndInitiateEncoderAction()
        {
            // check the drive is online and connect if it is
            if (!Comms.DriveOnlineInConnect)
            {
                MessageBox.Show("Drive is not online");
                return;
            }
            
            Comms.ConnectToDrive();
            EnableToolControls(false);

            _cancelToken = new CancellationTokenSource();

            IsInterfaceActive = true;

            // get the feedback interface first as the menu number enumerator requires it.
            var feedbackInterface = (FeedbackInterfaces)PositionFBInterfaceSelect.SelectedIndex;
            // The device type index is cast straight to DeviceTypes, so DeviceTypeList must follow
            // the enum order.
            var selectedDeviceType = (DeviceTypes)DeviceTypeSelect.SelectedIndex;

            EncoderCommands encoderCommand;
            int memoryArea;
            int address;
            int writeData;

            // get the encoder action data because this determines action and also drive type checking when needed.
            DeviceTypeInterfaces[(int)selectedDeviceType].GetEncoderActionData(out encoderCommand, out memoryArea, out address, out writeData);

            bool status = false;
            bool feedbackInitialised = false;

            // get the feedback device initialisation state
            await Task.Run(() => status = _driveInteraction.GetFeedbackDeviceInitialisationState(Comms, feedbackInterface, out feedbackInitialised));

            if (!status)
            {
                UpdateEncoderCommsOutputTextBox("Drive comms error" + Environment.NewLine );
                ActionCompleted();
                return;
            }

            // The error status action skips the initialisation and device type checks on the
            // interface. It reads the device type through the drive feedback interface path
            // instead.
            if (encoderCommand != EncoderCommands.GetEncoderErrorStatus)
            {
                // finished here if feedback interface not initialised
                if (!feedbackInitialised)
                {
                    UpdateEncoderCommsOutputTextBox("The selected feedback port is not initialised" + Environment.NewLine);
                    ActionCompleted();
                    return;
                }

                // not an encoder status checking action type, so selected device type must match encoder
                var actualDeviceType = DeviceTypes.None_CommsError;

                await Task.Run(() => actualDeviceType = _driveInteraction.GetDeviceTypeOnSelectedFeedbackInterface(Comms, feedbackInterface));

                // Any mismatch stops the action. This includes None_CommsError, NotValid and
                // EnDat21, each of which gets its own message.
                if (selectedDeviceType != actualDeviceType)
                {
                    if(actualDeviceType == DeviceTypes.None_CommsError)
                    {
                        UpdateEncoderCommsOutputTextBox("Drive comms error" + Environment.NewLine);
                    }
                    else if (actualDeviceType == DeviceTypes.NotValid)
                    {
                        UpdateEncoderCommsOutputTextBox("User comms is not supported by the encoder" + Environment.NewLine);
                    }
                    else if (actualDeviceType == DeviceTypes.EnDat21)
                    {
                        UpdateEncoderCommsOutputTextBox("User comms is not supported by a communications only EnDat 2.1 encoder" + Environment.NewLine);
                    }
                    else
                    {
                        UpdateEncoderCommsOutputTextBox("The selected device type does not match the encoder connected to the drive" + Environment.NewLine);
                    }
                }
                else
                {
                    //valid encoder specified, so execute the action
                    var decimalOutput = OutputTypeSelect.SelectedIndex == 1;
                    await Task.Run(() => EncoderCommsInterfaces[(int)selectedDeviceType].PerformEncoderAction(this, Comms, feedbackInterface, encoderCommand, memoryArea, address, writeData, null, decimalOutput, _cancelToken.Token));
                   
                }
            }
            else
            {
                // encoder status requested, must be using a drive feedback interface 
                if (feedbackInterface != FeedbackInterfaces.Drive && feedbackInterface != FeedbackInterfaces.DriveP2)
                {
                    UpdateEncoderCommsOutputTextBox("Error: the selected position feedback interface is not supported for this action, only the drive interfaces support this action." + Environment.NewLine);
                }
                else
                {
                    // Only Drive and DriveP2 reach this point. True selects the P2 interface.
                    var P2Interface = feedbackInterface == FeedbackInterfaces.DriveP2;

                    var driveDeviceType = DeviceTypes.None_CommsError;

                    // get device type
                    await Task.Run(() => driveDeviceType = _driveInteraction.GetDeviceTypeForSelectedDriveFeedbackInterface(Comms, P2Interface));

                    if (selectedDeviceType != driveDeviceType)
                    {
                        if(driveDeviceType == DeviceTypes.None_CommsError)
                        {
                            UpdateEncoderCommsOutputTextBox("Drive comms error" + Environment.NewLine);
                        }
                        else
                        {
                            UpdateEncoderCommsOutputTextBox("The selected device type does not match the encoder connected to the specified drive position feedback interface." + Environment.NewLine);
                        }
                    }
                    else
                    {
                        // device types match, so request error status
                        var success = false;
                        uint encoderErrorParameter = 0;

                        // get the encoder error status
                        await Task.Run(() => success = _driveInteraction.GetDriveEncoderErrorParameter(Comms, P2Interface, out encoderErrorParameter));

                        if (!success)
                        {
                            // op comms error, cannot find error status parameter (or doesn't exist in firmware)
                            UpdateEncoderCommsOutputTextBox("Drive comms error, cannot read internal encoder error parameter. Ensure the drive firmware is V01.59.00.00 or later." + Environment.NewLine);
                        }
                        else
                        {
                            // process error code into meaningful information
                            var message = EncoderCommsInterfaces[(int)selectedDeviceType].ProcessErrorStatus(encoderErrorParameter, feedbackInitialised);
                            UpdateEncoderCommsOutputTextBox(message);
                        }
                    }
                }

            }

            // Reached by every branch above that was not returned from earlier, so each path
            // releases the drive.
            ActionCompleted();
        }

        #endregion
    }
}
