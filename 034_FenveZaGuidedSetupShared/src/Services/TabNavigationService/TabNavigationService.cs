using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.Services.TabNavigationService
{
    /// <summary>
    /// Walks the guided setup's pages in the order of their Index. The page with the lowest Index
    /// is the start page and is shown alone until it is left; the pages that are applicable then
    /// join it, and the last of them ends the walk.
    /// </summary>
    public sealed class TabNavigationService : BindableBase, ITabNavigationService
    {
        private readonly IAoiTabItemViewModelAutoFactory _aoiTabItemViewModelAutoFactory;
        private readonly IEnumerable<IPageDescriptor> _pageDescriptors;

        private AoiTabItemViewModel _selectedTabItem;
        private List<AoiTabItemViewModel> _tabModelsSource = new List<AoiTabItemViewModel>();

        public TabNavigationService(
            IAoiTabItemViewModelAutoFactory aoiTabItemViewModelAutoFactory,
            IEnumerable<IPageDescriptor> pageDescriptors)
        {
            _aoiTabItemViewModelAutoFactory = aoiTabItemViewModelAutoFactory;
            _pageDescriptors = pageDescriptors;

            CommandNext = new DelegateCommand(NavigateNextPage, CanExecuteNavigateNextPage);
            CommandPrevious = new DelegateCommand(NavigatePreviousPage, CanExecuteNavigatePreviousPage);
        }

        public event EventHandler TabVisibilityCompletedHandler;

        public ICommand CommandNext { get; }

        public ICommand CommandPrevious { get; }

        public ObservableCollection<AoiTabItemViewModel> TabModels { get; } = new ObservableCollection<AoiTabItemViewModel>();

        public AoiTabItemViewModel SelectedTabItem
        {
            get => _selectedTabItem;
            set
            {
                // Reselecting the same page neither deactivates nor reactivates it.
                if (_selectedTabItem == value) return;

                // The old page is deactivated before the new one becomes selected.
                _selectedTabItem?.ContentViewModel?.OnDeactivated();

                SetProperty(ref _selectedTabItem, value, nameof(SelectedTabItem), () =>
                {
                    if (_selectedTabItem != null)
                    {
                        _selectedTabItem.IsSelected = true;
                    }
                });

                _selectedTabItem?.ContentViewModel?.OnActivated();
            }
        }

        private IPageDescriptor StartTab => _tabModelsSource.FirstOrDefault()?.TabPageOrder;

        private IPageDescriptor CurrentPage => SelectedTabItem?.TabPageOrder ?? StartTab;

        public void Initialize()
        {
            _tabModelsSource = _pageDescriptors.OrderBy(x => x.Index).Select(CreateAoiTabItemViewModel).ToList();

            // Only the start page is shown at first.
            TabModels.Clear();
            if (_tabModelsSource.Count > 0)
            {
                TabModels.Add(_tabModelsSource[0]);
            }

            GoToStartTab();
        }

        public void GoToStartTab()
        {
            if (StartTab != null && TabModels.Any(x => x.TabPageOrder == StartTab))
            {
                SelectPage(StartTab);
            }
        }

        public void GoToTab(IPageDescriptor requiredTab)
        {
            if (TabModels.Any(p => p.TabPageOrder == requiredTab))
                SelectPage(requiredTab);
            else
                GoToStartTab();
        }

        /// <summary>
        /// Removes every page but the start page and drops their view models.
        /// </summary>
        public void ResetTabs()
        {
            for (var i = TabModels.Count - 1; i > 0; i--)
            {
                TabModels[i].ClearContentViewModel();
                TabModels.RemoveAt(i);
            }
        }

        /// <summary>
        /// Shows, after the start page, the pages that are applicable now.
        /// </summary>
        public void SetTabVisibility()
        {
            foreach (var tabItem in _tabModelsSource.Skip(1))
            {
                if (!TabModels.Contains(tabItem) && tabItem.TabPageOrder.IsPageApplicable())
                {
                    TabModels.Add(tabItem);
                }
            }

            TabVisibilityCompletedHandler?.Invoke(this, EventArgs.Empty);
        }

        private AoiTabItemViewModel CreateAoiTabItemViewModel(IPageDescriptor pageDescriptor)
        {
            var aoiTabItemViewModel = _aoiTabItemViewModelAutoFactory.CreateAoiTabItemViewModel();
            aoiTabItemViewModel.Initialize(pageDescriptor);
            return aoiTabItemViewModel;
        }

        private void NavigateNextPage()
        {
            // Leaving the start page for the first time builds the list of shown pages.
            if (CurrentPage == StartTab && TabModels.Count == 1)
            {
                SetTabVisibility();
            }

            var next = TabModels.FirstOrDefault(tm => tm.TabPageOrder.Index > CurrentPage.Index);
            if (next != null)
            {
                SelectPage(next.TabPageOrder);
            }
        }

        private void NavigatePreviousPage()
        {
            var previous = TabModels.LastOrDefault(tm => tm.TabPageOrder.Index < CurrentPage.Index);
            SelectPage(previous?.TabPageOrder ?? StartTab);
        }

        private void SelectPage(IPageDescriptor pageDescriptor)
        {
            SelectedTabItem = TabModels.Single(x => x.TabPageOrder == pageDescriptor);
        }

        /// <summary>
        /// The last page of all ends the walk.
        /// </summary>
        private bool CanExecuteNavigateNextPage() => CurrentPage != null && CurrentPage != _tabModelsSource.Last().TabPageOrder;

        private bool CanExecuteNavigatePreviousPage() => CurrentPage != null && CurrentPage != StartTab;
    }
}
