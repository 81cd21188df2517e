/*
 * Hosts the tabbed pump-and-flow setup shell. The tab list, the selected tab and the next/previous
 * commands are all delegated to the tab navigation service. An error display view model is created
 * once from a factory. A documentation command opens a help view through the view service.
 * Initialize forwards to the navigation service's own initialization.
 */
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
namespace FenveZa.GuidedSetup.PumpAndFlow
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Connect.Extensions;

    public sealed class PumpAndFlowViewModel : BindableBase
    {
        private readonly ITabNavigationService _tabNavigationService;
        private readonly IConnectViewService _openViewService;

        public PumpAndFlowViewModel(IErrorDisplayViewModelFactory errorDisplayViewModelFactory, ITabNavigationService tabNavigationService, IConnectViewService openViewService)
        {
            _tabNavigationService = tabNavigationService;
            _openViewService = openViewService;
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            // Initialise the ErrorDisplay viewModel
            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();

            // These are the navigation service's own command instances, so their behaviour and
            // enabled state follow that service.
            CommandNext = _tabNavigationService.CommandNext;

            CommandPrevious = _tabNavigationService.CommandPrevious;

            CommandDocumentation = new DelegateCommand(DocumentationAction);
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public ICommand CommandNext { get; }

        public ICommand CommandPrevious { get; }

        public ICommand CommandDocumentation { get; }

        /// <summary>
        /// There is no backing field: reads and writes go straight to the navigation service, which
        /// holds the selection.
        /// </summary>
        public AoiTabItemViewModel SelectedTabItem
        {
            get { return _tabNavigationService.SelectedTabItem; }
            set { _tabNavigationService.SelectedTabItem = value; }
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        public void Initialize(IConnectCommandManager commandManager)
        {
            _tabNavigationService.Initialize();
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raised as SelectedTabItem, which is also this class's property name, so bindings
            // refresh when navigation changes the tab from elsewhere.
            if (e.PropertyName == nameof(_tabNavigationService.SelectedTabItem))
            {
                RaisePropertyChanged(nameof(_tabNavigationService.SelectedTabItem));
            }
        }

        private void DocumentationAction()
        {
            // Opens a view identified by a fixed type-name string through the view service.
            _openViewService.OpenView("Virgo.UI.Views.GT8.DriveHelpView");
        }
    }
}
