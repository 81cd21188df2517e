/*
 * Main view model for the tuning window; it creates an error display and forwards tab selection,
 * the tab collection and the Next/Previous commands to the tab navigation service, re-raising that
 * service's selection changes so bindings on this object update.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Tuning
{
    public class TuningViewModel : BindableBase
    {
        private readonly ITabNavigationService _tabNavigationService;

        public TuningViewModel(IErrorDisplayViewModelFactory errorDisplayViewModelFactory,
            ITabNavigationService tabNavigationService)
        {
            _tabNavigationService = tabNavigationService;
            this._tabNavigationService.PropertyChanged += this.TabNavigationServiceOnPropertyChanged;
            this.ErrorDisplayViewModel = errorDisplayViewModelFactory.CreateErrorDisplayViewModel();
            // Both commands are captured once here, so if the service later replaces its command
            // objects this view model keeps the old ones.
            this.CommandNext = this._tabNavigationService.CommandNext;
            this.CommandPrevious = this._tabNavigationService.CommandPrevious;
        }

        public IErrorDisplayViewModel ErrorDisplayViewModel { get; }
        public ICommand CommandNext { get; }
        public ICommand CommandPrevious { get; }

        /// <summary>
        /// Setting writes straight to the service; bindings here only refresh if the service then
        /// raises PropertyChanged with this same name.
        /// </summary>
        public AoiTabItemViewModel SelectedTabItem
        {
            get => this._tabNavigationService.SelectedTabItem;
            set => this._tabNavigationService.SelectedTabItem = value;
        }

        public ObservableCollection<AoiTabItemViewModel> TabModels => this._tabNavigationService.TabModels;
        public void Initialize()
        {
            this._tabNavigationService.Initialize();
        }

        private void TabNavigationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedTabItem is relayed, matched by name because both classes use that
            // property name; changes to TabModels are not re-raised.
            if (e.PropertyName == nameof(this.SelectedTabItem))
            {
                this.RaisePropertyChanged(nameof(this.SelectedTabItem));
            }
        }

    }
}
