/*
 * Loads scope data into the main view model, either from a file on the PC or, when the device is
 * online and the card option is chosen, from a file on the device's NV media card. For the card,
 * SelectFileLocationOptions starts an imported NVMediaCardHandler that lists scope files,
 * reporting progress and the final list back through events. Those events are unhooked again when
 * the listing finishes or is cancelled. LoadDataFromFile then either asks the main view model to
 * upload the chosen card file, or reads a PC file itself and rebuilds ScopeFileData, the chart and
 * the four channel trace sources. Initialise must be called before the list is used, because it
 * creates the file list collection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.Scope.Common;
using FenveZa.Virgo.UI.Views.Scope.Strings;
using Microsoft.Win32;
using NLog;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    public class LoadDataViewModel : ViewModelBase
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly MainViewModel _mainViewModel;
        private string _initialUserPath = string.Empty;

        private bool _isListOfFilesAvailable;
        private string _nvMediaCardFilename;
        private bool _selectFileFromNVMediaCard;

        private ICommand _loadDataFromFileCommand;

        private ICommand _selectFileLocationOptionsCommand;

        public LoadDataViewModel(MainViewModel mainViewModel)
        {
            // Fills the [Import] field _nvMediaCardHandler through the container; every later use
            // checks it for null, so the view model still works without a handler.
            IoC.SatisfyImports(this);
            _mainViewModel = mainViewModel;
        }

        public void Initialise()
        {
            _initialUserPath = _mainViewModel.InitialUserPath;
            IsListOfFilesAvailable = false;
            // Defaults to loading from the card when the fitted media card type parameter is
            // non-zero, for example 1, and to a PC file when it is 0.
            SelectFileFromNVMediaCard = MainViewModel.NVMediaCardSetup.MediaCardTypeFittedParameter.Value.AsInt != 0;

            if (_nvMediaCardHandler != null)
            {
                _nvMediaCardHandler.Initialise(_mainViewModel.ViewDevice);
                _nvMediaCardHandler.CanCancel = true;
            }

            // Assigning a new empty list through the setter also resets NVMediaCardFilename to
            // null.
            ListOfScopeFilesOnNVMediaCard = new ObservableCollection<string>();
        }

        public ObservableCollection<string> ListOfScopeFilesOnNVMediaCard
        {
            get { return _listOfScopeFilesOnNVMediaCard; }
            set
            {
                _listOfScopeFilesOnNVMediaCard = value;
                RaisePropertyChanged(() => ListOfScopeFilesOnNVMediaCard);

                // Preselects the first found file, or clears the selection when the list is empty;
                // a null list would throw here.
                NVMediaCardFilename = (_listOfScopeFilesOnNVMediaCard.Count > 0)
                    ? _listOfScopeFilesOnNVMediaCard[0]
                    : null;
            }
        }

        public MainViewModel MainViewModel
        {
            get
            {
                return _mainViewModel;
            }
        }

        public ICommand LoadDataFromFileCommand
        {
            get { return _loadDataFromFileCommand ?? (_loadDataFromFileCommand = new DelegateCommand(LoadDataFromFile, CanLoadDataFromFile)); }
        }

        public ICommand SelectFileLocationOptionsCommand
        {
            get
            {
                return _selectFileLocationOptionsCommand ??
                       (_selectFileLocationOptionsCommand =
                           new DelegateCommand(SelectFileLocationOptions, CanSelectFileLocationOptions));
            }
        }

        public bool SelectFileFromNVMediaCard
        {
            get { return _selectFileFromNVMediaCard; }
            set
            {
                _selectFileFromNVMediaCard = value;
                RaisePropertyChanged(() => SelectFileFromNVMediaCard);
            }
        }

        public bool IsLocationFileSelectionAvailable
        {
            get { return _isLocationFileSelectionAvailable; }
            set
            {
                _isLocationFileSelectionAvailable = value;
                RaisePropertyChanged(() => IsLocationFileSelectionAvailable);

                // Only a change to false acts: it cancels the handler's listing and empties the
                // found list, which needs Initialise to have created the list.
                if (_nvMediaCardHandler != null && value == false)
                {
                    // Stop the Handler and its worker thread.
                    _nvMediaCardHandler.Cancel();
                    ListOfScopeFilesOnNVMediaCard.Clear();      // Clear the list of found Scope files
                }
            }
        }

        private void UpdateListOfNVMediaCard(IDevice device)
        {
            if (_nvMediaCardHandler != null)
            {
                // Handlers are added on each call and removed by CleanupNVMediaCardHandler when a
                // finished or canceled event arrives, so repeated requests do not stack
                // subscriptions as long as each listing ends with one of those events.
                _nvMediaCardHandler.OperationFinished += OnNVMediaCardHandlerOnOperationFinished;
                _nvMediaCardHandler.ProgressChanged += OnNVMediaCardHandlerProgressChanged;
                _nvMediaCardHandler.OperationCanceled += OnNVMediaCardHandlerOperationCanceled;

                _nvMediaCardHandler.GetListOfScopeFiles();
            }
        }

        private void CleanupNVMediaCardHandler()
        {
            _nvMediaCardHandler.ProgressChanged -= OnNVMediaCardHandlerProgressChanged;
            _nvMediaCardHandler.OperationFinished -= OnNVMediaCardHandlerOnOperationFinished;
            _nvMediaCardHandler.OperationCanceled -= OnNVMediaCardHandlerOperationCanceled;
        }

        private void OnNVMediaCardHandlerOperationCanceled(object sender, EventArgs eventArgs)
        {
            CleanupNVMediaCardHandler();
        }

        private void OnNVMediaCardHandlerProgressChanged(object sender,
            NVMediaCardHandlerProgressEventArgs nvMediaCardHandlerProgressEventArgs)
        {
            // Forwards the handler's progress value to the bound TransferProgress property.
            TransferProgress = nvMediaCardHandlerProgressEventArgs.Progress;
        }

        private int _transferProgress = 0;
        public int TransferProgress
        {
            get { return _transferProgress; }
            set
            {
                _transferProgress = value;
                RaisePropertyChanged(() => TransferProgress);
            }
        }

        private void OnNVMediaCardHandlerOnOperationFinished(object sender,
            NVMediaCardHandlerEventArgs nvMediaCardHandlerEventArgs)
        {
            // Cleanup
            CleanupNVMediaCardHandler();

            // Replacing the list selects its first file as NVMediaCardFilename; the flag then
            // tells the view that the list is ready.
            ListOfScopeFilesOnNVMediaCard = nvMediaCardHandlerEventArgs.Files;
            IsListOfFilesAvailable = true;
        }

        private void LoadDataFromFile()
        {
            try
            {
                // The card path is taken only while the device is online; if the card option is
                // chosen but the device is offline, the PC file dialog is used instead.
                if (SelectFileFromNVMediaCard && MainViewModel.ViewDevice.OnlineState == OnlineState.Online)
                {
                    // First clear the the data in chart.
                    _mainViewModel.Chart.ClearTheData();

                    // LoadingData disables both commands through their can-execute checks; this
                    // branch does not reset it here.
                    _mainViewModel.LoadingData = true;
                    _mainViewModel.ScopeFileData = new LoggerFileData(_mainViewModel.ViewDevice);
                    // The drive-side path is derived from the selected card file name and is also
                    // shown as the chart title.
                    _mainViewModel.ScopeFileData.DriveFilePath =
                        _mainViewModel.ScopeFileData.ComputeNVMediaCardFilePath(NVMediaCardFilename);
                    MainViewModel.Chart.ChartTitle = _mainViewModel.ScopeFileData.DriveFilePath;

                    // Upload the data from the NV Media Card
                    _mainViewModel.FileUploadCommand.Execute(null);
                }
                else
                {
                    var openFileDialog = new OpenFileDialog
                    {
                        FileName = string.Empty,
                        DefaultExt = "*.dat",
                        Filter = SR.LoadFile_Filter,
                        InitialDirectory = _initialUserPath,
                        AddExtension = true
                    };

                    if (openFileDialog.ShowDialog().Value)
                    {
                        _mainViewModel.LoadingData = true;

                        // Add a short delay so the user interface can actually show the
                        // binding values once they are updated
                        Thread.Sleep(100);
                        
                        //  First clear the the data in chart.
                        _mainViewModel.Chart.ClearTheData();
                        
                        // A fresh LoggerFileData replaces the previous one before reading, so a
                        // failed load leaves an object marked OtherError instead of the old data,
                        // and the export commands stay disabled because they require
                        // DataExtracted.
                        _mainViewModel.ScopeFileData = new LoggerFileData(_mainViewModel.ViewDevice);
                        string errorMessage;
                        if (!_mainViewModel.ScopeFileData.LoadDataFromFile(openFileDialog.FileName, out errorMessage))
                        {
                            _mainViewModel.LoadingData = false;
                            _mainViewModel.ScopeFileData.Status = LoggerFileDataStatus.OtherError;
                            _mainViewModel.ScopeFileData.LoggerFileDataStatusMessage = errorMessage;
                            return;
                        }

                        _mainViewModel.ScopeFileData.Status = LoggerFileDataStatus.DataExtracted;
                        _mainViewModel.Chart.RefreshData();

                        // Each of the first four channels takes its trace source from the
                        // parameter text stored in the file, so ChannelManager must hold at least
                        // four channels.
                        SetChannelParameter(_mainViewModel.ChannelManager.Channels[0], _mainViewModel.ScopeFileData.Trace1SourceParameter);
                        SetChannelParameter(_mainViewModel.ChannelManager.Channels[1], _mainViewModel.ScopeFileData.Trace2SourceParameter);
                        SetChannelParameter(_mainViewModel.ChannelManager.Channels[2], _mainViewModel.ScopeFileData.Trace3SourceParameter);
                        SetChannelParameter(_mainViewModel.ChannelManager.Channels[3], _mainViewModel.ScopeFileData.Trace4SourceParameter);

                        _mainViewModel.LoadingData = false;
                        _mainViewModel.Chart.ChartTitle = openFileDialog.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                // Clears the loading flag so the commands become usable again after an exception
                // in either branch.
                _mainViewModel.LoadingData = false;
                Logger.Error(SR.LoadDataFromFileError, ex.ToString());
            }
        }

        private bool CanLoadDataFromFile()
        {
            return !MainViewModel.LoadingData;
        }

        private void SelectFileLocationOptions()
        {
            IsListOfFilesAvailable = false;
            ListOfScopeFilesOnNVMediaCard.Clear();      // Clear the list of found Scope files

            // Online, this shows the location choice and starts listing card files; offline, it
            // goes straight to loading a PC file.
            if (MainViewModel.ViewDevice.OnlineState == OnlineState.Online)
            {
                // Setting the property only when it is false avoids a redundant change
                // notification.
                if (!IsLocationFileSelectionAvailable)
                {
                    IsLocationFileSelectionAvailable = true;
                }

                UpdateListOfNVMediaCard(MainViewModel.ViewDevice);
            }
            else
            {
                LoadDataFromFileCommand.Execute(null);
            }
        }

        public string NVMediaCardFilename
        {
            get { return _nvMediaCardFilename; }
            set
            {
                _nvMediaCardFilename = value;
                RaisePropertyChanged(() => NVMediaCardFilename);
            }
        }

        public bool IsListOfFilesAvailable
        {
            get { return _isListOfFilesAvailable; }
            set
            {
                _isListOfFilesAvailable = value;
                RaisePropertyChanged(() => IsListOfFilesAvailable);
            }
        }

        bool _isLocationFileSelectionAvailable;
        private ObservableCollection<string> _listOfScopeFilesOnNVMediaCard;

        /// <summary>
        /// Supplied by IoC.SatisfyImports in the constructor and may be null. Every use checks for
        /// null except CleanupNVMediaCardHandler, which is reached only from events subscribed
        /// after such a check.
        /// </summary>
        [Import] private NVMediaCardHandler _nvMediaCardHandler;

        private bool CanSelectFileLocationOptions()
        {
            return !MainViewModel.LoadingData;
        }

        private void SetChannelParameter(Channels.Channel channel, string parameterAsText)
        {
            var paramNumber = GetParameterNumber(parameterAsText);
            // ParameterSelection ties the parsed number to the view device.
            channel.TraceSourceParameterWrapper.ParameterSelection = new ParameterSelection(paramNumber, _mainViewModel.ViewDevice);
        }

        private FenveZa.Parameters.ParameterNumber GetParameterNumber(string parameterAsText)
        {
            // A ref argument must be assigned before the call, and (0, 0) also serves as the
            // fallback result.
            var paramNumber = new FenveZa.Parameters.ParameterNumber(0, 0);
            try
            {
                FenveZa.Parameters.ParameterNumber.TryParse(parameterAsText, ref paramNumber);
            }
            catch (Exception)
            {
                // so, the paramNumber will be 0. not a valid parameter number. nothing must change.
            }

            return paramNumber;
        }
    }
}
