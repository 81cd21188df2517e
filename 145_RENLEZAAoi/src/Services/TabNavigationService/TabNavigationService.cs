/*
 * Builds one tab view model per page in the repository's order and drives step-by-step navigation
 * through them. Initialize creates all items in a private source list but exposes only the start
 * tab in TabModels. SetTabVisibility appends the remaining tabs, either when called directly or on
 * the first Next press from the start tab. ResetTabs trims back to the first tab so visibility can
 * be evaluated again. Selection changes deactivate the old page's content and activate the new
 * one.
 */
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;

namespace RENLEZA.Aoi.Services.TabNavigationService
{
	public sealed class TabNavigationService :
		BindableBase,
		ITabNavigationService
	{
		private readonly IAoiTabItemViewModelAutoFactory _aoiTabItemViewModelAutoFactory;
		private readonly ITabRepository _tabRepository;
		private readonly ITabVisibilityService _tabVisibilityService;

		private AoiTabItemViewModel _selectedTabItem;
		private List<AoiTabItemViewModel> _tabModelsSource;

		public ObservableCollection<AoiTabItemViewModel> TabModels { get; } = new ObservableCollection<AoiTabItemViewModel>();

		public TabNavigationService(
			IAoiTabItemViewModelAutoFactory aoiTabItemViewModelAutoFactory,
			ITabRepository tabRepository,
			ITabVisibilityService tabVisibilityService)
		{
			_aoiTabItemViewModelAutoFactory = aoiTabItemViewModelAutoFactory;
			_tabRepository = tabRepository;
			_tabVisibilityService = tabVisibilityService;

			CommandNext = new DelegateCommand(NavigateNextPage, CanExecuteNavigateNextPage);
			CommandPrevious = new DelegateCommand(NavigatePreviousPage, CanExecuteNavigatePreviousPage);
		}

		public void Initialize()
		{
			// Keeps only enum values listed in TabOrder and sorts them by list position, so the
			// later first and last searches by higher or lower index can rely on TabModels being
			// in TabOrder order.
			_tabModelsSource = EnumHelper
				.GetEnumReferences<PageOrder>()
				.Where(x => _tabRepository.TabOrder.Contains(x))
				.OrderBy(y => _tabRepository.TabOrder.IndexOf(y))
				.Select(CreateAoiTabItemViewModel)
				.ToList();

			TabModels.Reset(_tabModelsSource.Where(x => x.TabPageOrder == _tabRepository.StartTab));

			GoToStartTab();
		}

		public void GoToStartTab()
		{
			if (TabModels.All(x => x.TabPageOrder != _tabRepository.StartTab)) return;

			SelectPage(_tabRepository.StartTab);
		}

		public void GoToTab(PageOrder requiredTab)
		{
			if (TabModels.Any(p => p.TabPageOrder == requiredTab))
				SelectPage(requiredTab);
			else
				GoToStartTab();
		}

		public void ResetTabs()
		{
			// Removes items from the end down to index 1, leaving index 0, which is the start tab
			// after Initialize; the check stops the loop if the collection has shrunk below i in
			// the meantime.
			for (var i = TabModels.Count - 1; i > 0; i--)
			{
				if (i > TabModels.Count - 1) return;
				TabModels[i].ClearContentViewModel();
				TabModels.RemoveAt(i);
			}
		}

		/// <summary>
		/// Items are only appended and never checked for presence, so this expects TabModels to
		/// hold just the start tab. SelectPage uses Single, which requires each page to appear
		/// once.
		/// </summary>
		public void SetTabVisibility()
		{
			foreach (var tabItem in _tabModelsSource)
			{
				var matchingTab = tabItem.TabPageOrder;

				if (matchingTab == _tabRepository.StartTab) continue;
				
				if (_tabVisibilityService.IsVisible(matchingTab))
				{
					TabModels.Add(tabItem);
				}
			}

			TabVisibilityCompletedHandler?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler TabVisibilityCompletedHandler;

		public ICommand CommandNext { get; }

		public ICommand CommandPrevious { get; }

		public AoiTabItemViewModel SelectedTabItem
		{
			get { return _selectedTabItem; }
			set
			{
				if (_selectedTabItem == value) return;

				_selectedTabItem?.ContentViewModel?.OnDeactivated();

				SetProperty(ref _selectedTabItem, value, "SelectedTabItem", () =>
				{
					if (_selectedTabItem != null)
					{
						_selectedTabItem.IsSelected = true;
					}
				});

				if (value == null) return;

				_selectedTabItem.ContentViewModel?.OnActivated();
			}
		}

		private AoiTabItemViewModel CreateAoiTabItemViewModel(PageOrder pageOrder)
		{
			var aoiTabItemViewModel = _aoiTabItemViewModelAutoFactory.CreateAoiTabItemViewModel();
			aoiTabItemViewModel.Initialize(pageOrder);

			return aoiTabItemViewModel;
		}

		/// <summary>
		/// With nothing selected, navigation behaves as if the start tab were current.
		/// </summary>
		private PageOrder CurrentPage => SelectedTabItem?.TabPageOrder ?? _tabRepository.StartTab;

		private void NavigateNextPage()
		{
			if (CurrentPage != _tabRepository.StartTab
			    && CurrentPage == TabModels.Last().TabPageOrder) return;

			if (CurrentPage == _tabRepository.StartTab && TabModels.Count == 1)
			{
				SetTabVisibility();
			}

			// Example: H300 at PumpingMode (index 0) with TabModels PumpingMode, Motor, Pid,
			// Summary picks Motor, the first item with an index above 0; hidden tabs are skipped
			// this way.
			var newPageOrder = TabModels.FirstOrDefault(tm => _tabRepository.TabOrder.IndexOf(tm.TabPageOrder) > _tabRepository.TabOrder.IndexOf(CurrentPage))?.TabPageOrder
				?? _tabRepository.StartTab;

			SelectPage(newPageOrder);
		}

		private void NavigatePreviousPage()
		{
			if (CurrentPage == _tabRepository.StartTab) return;

			var newPageOrder = TabModels.LastOrDefault(tm => _tabRepository.TabOrder.IndexOf(tm.TabPageOrder) < _tabRepository.TabOrder.IndexOf(CurrentPage))?.TabPageOrder
				?? _tabRepository.StartTab;

			SelectPage(newPageOrder);
		}

		private void SelectPage(PageOrder pageOrder)
		{
			SelectedTabItem = TabModels.Single(x => x.TabPageOrder == pageOrder);
		}

		/// <summary>
		/// This checks Summary directly, not the repository's last tab.
		/// </summary>
		private bool CanExecuteNavigateNextPage()
		{
			return CurrentPage != PageOrder.Summary;
		}

		private bool CanExecuteNavigatePreviousPage()
		{
			return CurrentPage != _tabRepository.StartTab;
		}
	}
}
