using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.HVAC
{
    /// <summary>
    /// Root view model of the HVAC setup: binds the tab strip and the Next/Previous commands
    /// to the shared tab navigation service, which holds the tab state.
    /// </summary>
    public sealed class HVACViewModel : BindableBase
    {
        private readonly ITabNavigationService _tabNavigationService;

        public HVACViewModel(IErrorDisplayViewModelFactory errorDisplayViewModelFactory, ITabNavigationService tabNavigationService)
        {
            _tabNavigationService = tabNavigationService;
            _tabNavigationService.PropertyChanged += TabNavigationServiceOnPropertyChanged;

            ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            CommandNext = _tabNavigationService.CommandNext;
            CommandPrevious = _tabNavigationService.CommandPrevious;
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }

        public ICommand CommandNext { get; }

        public ICommand CommandPrevious { get; }

        public AoiTabItemViewModel SelectedTabItem
        {
            get => _tabNavigationService.SelectedTabItem;
            set => _tabNavigationService.SelectedTabItem = value;
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels => _tabNavigationService.TabModels;

        /// <summary>
        /// Builds the tabs from the page descriptors and selects the start page.
        /// </summary>
        public void Initialize()
        {
            _tabNavigationService.Initialize();
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedTabItem))
            {
                RaisePropertyChanged(nameof(SelectedTabItem));
            }
        }
    }
}
