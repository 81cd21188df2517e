/*
 * Backs the S100 guided-setup view by passing the tab list, the selected tab and the next and
 * previous commands straight through to the tab navigation service, so no tab state lives here.
 * Selection changes in the service come back through its PropertyChanged event and are raised
 * again as SelectedTabItem so bindings refresh. The documentation command opens a help view by
 * name through the open-view service.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Common.Utils.MVVM.Commands;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.GuidedSetup.S100
{
    /// <summary>
    /// Root view model of the S100 setup, written after the H300 one: binds the tab strip and navigation commands to
    /// the shared tab navigation service, which holds the tab state.
    /// </summary>
    public sealed class S100ViewModel : BindableBase
    {
        private readonly ITabNavigationService _tabNavigationService;
        private readonly IOpenViewService _openViewService;

        public S100ViewModel(IErrorDisplayViewModelFactory errorDisplayViewModelFactory, ITabNavigationService tabNavigationService,
            IOpenViewService openViewService)
        {
            _tabNavigationService = tabNavigationService;
            _openViewService = openViewService;
            // The service keeps a reference to this view model through this handler, so the view
            // model lives as long as the service does.
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // The command objects are read from the service once and bound as they are, not
            // wrapped.
            CommandNext = _tabNavigationService.CommandNext;
            CommandPrevious = _tabNavigationService.CommandPrevious;
            CommandDocumentation = new DelegateCommand(DocumentationAction);
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }
        public ICommand CommandNext { get; }
        public ICommand CommandPrevious { get; }
        public ICommand CommandDocumentation { get; }

        public AoiTabItemViewModel SelectedTabItem
        {
            get { return _tabNavigationService.SelectedTabItem; }
            // The setter raises nothing itself; the view hears of the new selection only when the
            // service raises SelectedTabItem, which the handler below passes on.
            set { _tabNavigationService.SelectedTabItem = value; }
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        /// <summary>
        /// Builds the tabs in the S100 tab order and selects the start page.
        /// </summary>
        public void Initialize(IConnectCommandManager commandManager)
        {
            _tabNavigationService.Initialize();
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The match is by name string, so other service properties are not forwarded.
            if (e.PropertyName == nameof(SelectedTabItem))
            {
                RaisePropertyChanged(nameof(SelectedTabItem));
            }
        }

        private void DocumentationAction()
        {
            _openViewService.OpenView("Virgo.UI.Views.GT8.DriveHelpView");
        }
    }
}
