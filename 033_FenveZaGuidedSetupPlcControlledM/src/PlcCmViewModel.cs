/*
 * A view model used as the wizard view's DataContext. Most of its state passes straight through to
 * ITabNavigationService: the Next and Previous commands, the tab collection and the selected tab,
 * with selection-change notifications relayed to bindings. It adds commands that open
 * documentation or a video playlist and that import or export macro files, and it reports results
 * in dialogs. Initialize must run before the tabs are used; the view calls it before binding.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Ninject;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.MacroFileService;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using FenveZa.Services.Help;
using FenveZa.ActivityShell.Application;

namespace FenveZa.GuidedSetup.PlcControlledMotion
{
    public sealed class PlcCmViewModel : BindableBase
    {
        private readonly IMacroFileService _macroFileService;
        private readonly ITabNavigationService _tabNavigationService;
        private readonly IDocumentationService _documentationHelper;
        /// <summary>
        /// The playlist URL that LaunchYouTube opens.
        /// </summary>
        private readonly string YouTubeChannelUrl = "https://www.youtube.com/playlist?list=PLAYLIST_ID";


        public PlcCmViewModel(IMacroFileService macroFileService, IErrorDisplayViewModelFactory errorDisplayViewModelFactory, ITabNavigationService tabNavigationService, IDocumentationService documentationHelper)
        {
            _macroFileService = macroFileService;
            _tabNavigationService = tabNavigationService;
            _documentationHelper = documentationHelper;
            // Relaying this event lets bindings on SelectedTabItem refresh when the service moves
            // between tabs.
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // The navigation commands are the service's own instances, used as they are.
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
        /// A pure pass-through with no local state; setting it moves the service's selection.
        /// </summary>
        public AoiTabItemViewModel SelectedTabItem
        {
            get => _tabNavigationService.SelectedTabItem;
            set => _tabNavigationService.SelectedTabItem = value;
        }

        public System.Collections.ObjectModel.ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        /// <summary>
        /// Called by the view before it sets DataContext.
        /// </summary>
        public void Initialize(IConnectCommandManager commandManager) => _tabNavigationService.Initialize();

        private void ExportMacro()
        {
            // The service's message is shown either way, as an info dialog on success and as an
            // error dialog on failure.
            var exportResponse = _macroFileService.Export();
            if (exportResponse.Success)
            {
                MessageDialog.Info(exportResponse.Message, Shared.Properties.Resources.Success);
            }
            else
            {
                MessageDialog.Error(exportResponse.Message, Shared.Properties.Resources.Failure);
            }
        }

        private void ImportMacro()
        {
            // After a successful import, the tabs are reset, their visibility is computed again
            // and the wizard goes back to the start tab before the success message appears.
            var importResponse = _macroFileService.Import();
            if (importResponse.Success)
            {
                _tabNavigationService.ResetTabs();
                _tabNavigationService.SetTabVisibility();
                _tabNavigationService.GoToStartTab();
                MessageDialog.Info(importResponse.Message, Shared.Properties.Resources.Success);
            }
            else
            {
                MessageDialog.Error(importResponse.Message, Shared.Properties.Resources.Failure);
            }
        }

        /// <summary>
        /// Opens the playlist URL through Process.Start and shows errors in a message box instead
        /// of letting them propagate.
        /// </summary>
        private void LaunchYouTube()
        {
            try
            {
                Process.Start(YouTubeChannelUrl);
            }
            catch(Win32Exception win32Ex)
            {
                // A Win32Exception is shown only for this error code; any other Win32Exception is
                // ignored.
                if (win32Ex.ErrorCode == -2147467259)
                {
                    System.Windows.MessageBox.Show(win32Ex.Message);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedTabItem changes are passed on.
            if (e.PropertyName == "SelectedTabItem")
            {
                RaisePropertyChanged("SelectedTabItem");
            }
        }

        private void DocumentationAction()
        {
            // When TryLoadPath succeeds nothing more happens; otherwise its error message is shown
            // with a stop icon.
            if (_documentationHelper.TryLoadPath(out var errorMessage))
            {
                return;
            }

            System.Windows.MessageBox.Show(errorMessage, Shared.Properties.Resources.AoiView_Documentation_Tooltip, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        }
    }
}
