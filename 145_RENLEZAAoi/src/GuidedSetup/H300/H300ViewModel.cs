/*
 * Binding surface for the H300 guided setup view. Tab state and the next and previous commands
 * come from the tab navigation service, and SelectedTabItem changes in that service are re-raised
 * here so bindings refresh. The documentation command opens a help view by name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Common.Utils.MVVM.Commands;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.GuidedSetup.H300
{
    public sealed class H300ViewModel : BindableBase
    {
        private readonly ITabNavigationService _tabNavigationService;
        private readonly IOpenViewService _openViewService;

        public H300ViewModel(IErrorDisplayViewModelFactory errorDisplayViewModelFactory, ITabNavigationService tabNavigationService,
            IOpenViewService openViewService)
        {
            _tabNavigationService = tabNavigationService;
            _openViewService = openViewService;
            // The subscription is what lets bindings see tab changes made by the service, such as
            // a move to the start tab.
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            CommandNext = _tabNavigationService.CommandNext;
            CommandPrevious = _tabNavigationService.CommandPrevious;
            CommandDocumentation = new DelegateCommand(DocumentationAction);
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }
        public ICommand CommandNext { get; }
        public ICommand CommandPrevious { get; }
        public ICommand CommandDocumentation { get; }

        /// <summary>
        /// Reads and writes go straight through to the service; this view model keeps no tab state
        /// of its own.
        /// </summary>
        public AoiTabItemViewModel SelectedTabItem
        {
            get { return _tabNavigationService.SelectedTabItem; }
            set { _tabNavigationService.SelectedTabItem = value; }
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        /// <summary>
        /// Only initialises the tab navigation service.
        /// </summary>
        public void Initialize(IConnectCommandManager commandManager)
        {
            _tabNavigationService.Initialize();
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches on this class's property name, which must stay the same as the service's
            // property name for the notification to pass through.
            if (e.PropertyName == nameof(SelectedTabItem))
            {
                RaisePropertyChanged(nameof(SelectedTabItem));
            }
        }

        /// <summary>
        /// Opens the help view by its full type name through the open-view service.
        /// </summary>
        private void DocumentationAction()
        {
            _openViewService.OpenView("Virgo.UI.Views.GT8.DriveHelpView");
        }
    }
}
