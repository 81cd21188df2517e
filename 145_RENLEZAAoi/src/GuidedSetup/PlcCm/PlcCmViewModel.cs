/*
 * Backs the PlcCm view. It exposes the tab navigation service's tabs, selected tab and
 * next/previous commands, plus commands for documentation, a video playlist, and macro import and
 * export. It holds no tab state of its own: SelectedTabItem and TabModels read through to the
 * service, and the service's SelectedTabItem change notification is relayed to the view. Command
 * outcomes and failures are reported through message boxes or message dialogs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.MacroFileService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;


namespace RENLEZA.Aoi.GuidedSetup.PlcCm
{
    public sealed class PlcCmViewModel : BindableBase
    {
        private readonly IMacroFileService _macroFileService;
        private readonly ITabNavigationService _tabNavigationService;
        private readonly IDocumentationService _documentationHelper;
        private readonly string YouTubeChannelUrl = "https://www.youtube.com/playlist?list=PLTdygDHMOK4vfY1LKGeXYgDktguhD0v6M";

        public PlcCmViewModel(
            IMacroFileService macroFileService,
            IErrorDisplayViewModelFactory errorDisplayViewModelFactory,
            ITabNavigationService tabNavigationService,
            IDocumentationService documentationHelper)
        {
            _macroFileService = macroFileService;
            _tabNavigationService = tabNavigationService;
            _documentationHelper = documentationHelper;

            // Subscribed here so that selection changes made by the service, such as by next,
            // previous or GoToStartTab, reach bindings on this view model.
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // Next and previous are the service's own command instances, so their enabled state
            // follows the service.
            CommandNext = _tabNavigationService.CommandNext;
            CommandPrevious = _tabNavigationService.CommandPrevious;
            CommandDocumentation = new DelegateCommand(DocumentationAction);
            CommandLaunchYouTube = new DelegateCommand(LaunchYouTube);
            CommandImport = new DelegateCommand(ImportMacro);
            CommandExport = new DelegateCommand(ExportMacro);
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public ICommand CommandNext { get; }

        public ICommand CommandPrevious { get; }

        public ICommand CommandDocumentation { get; }
        
        public ICommand CommandLaunchYouTube { get; }

        public ICommand CommandImport { get; }

        public ICommand CommandExport { get; }

        /// <summary>
        /// There is no backing field: reads and writes go straight to the service, and change
        /// notification comes from the relay in TabNavigationServiceOnPropertyChanged.
        /// </summary>
        public AoiTabItemViewModel SelectedTabItem
        {
            get { return _tabNavigationService.SelectedTabItem; } 
            set { _tabNavigationService.SelectedTabItem = value; }
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels
        {
            get { return _tabNavigationService.TabModels; }
        }

        /// <summary>
        /// Only initialises the tab navigation service.
        /// </summary>
        public void Initialize(IConnectCommandManager commandManager)
        {
            _tabNavigationService.Initialize();
        }

        private void ExportMacro()
        {
            // The response's message is shown either way, titled with the success or failure
            // resource.
            IMacroFileServiceResponse exportResponse = _macroFileService.Export();
            if (exportResponse.Success)
            {
                MessageDialog.Info(exportResponse.Message, Resources.Success);
            }
            else
            {
                MessageDialog.Error(exportResponse.Message, Resources.Failure);
            }
        }

        private void ImportMacro()
        {
            IMacroFileServiceResponse importResponse = _macroFileService.Import();
            if (importResponse.Success)
            {
                // After a successful import the tabs are rebuilt, their visibility is recomputed
                // for the imported data, and navigation restarts at the first tab.
                _tabNavigationService.ResetTabs();
                _tabNavigationService.SetTabVisibility();
                _tabNavigationService.GoToStartTab();
                MessageDialog.Info(importResponse.Message, Resources.Success);
            }
            else
            {
                MessageDialog.Error(importResponse.Message, Resources.Failure);
            }
        }

        private void LaunchYouTube()
        {
            try
            {
                // Passing the playlist address to Process.Start hands it to the system's default
                // handler.
                System.Diagnostics.Process.Start(YouTubeChannelUrl);
            }
            catch (Win32Exception win32Exception)
            {
                // A Win32 error is shown only when its code equals this value; any other Win32
                // error is dropped without a message.
                if (win32Exception.ErrorCode == -2147467259)
                    MessageBox.Show(win32Exception.Message);
            }
            catch (Exception exception)
            {
                // Any other exception is reported by its message.
                MessageBox.Show(exception.Message);
            }
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the SelectedTabItem change is relayed; other service property changes are
            // ignored here.
            if (e.PropertyName == nameof(SelectedTabItem))
            {
                RaisePropertyChanged(nameof(SelectedTabItem));
            }
        } 

        private void DocumentationAction()
        {
            string errorMessage;
            // On failure, TryLoadPath supplies the text shown in an error box captioned with the
            // documentation tooltip resource.
            bool docLaunchStatus = _documentationHelper.TryLoadPath(out errorMessage);
            if (!docLaunchStatus)
            {
                MessageBox.Show(errorMessage, Resources.AoiView_Documentation_Tooltip, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
