/*
 * Tab navigation contract: next and previous commands, the selected tab and the observable tab
 * list. Methods initialize, jump to the start or a given page, reset tabs and recompute
 * visibility, and TabVisibilityCompletedHandler signals that visibility work has finished.
 */
namespace RENLEZA.Aoi.Services.TabNavigationService
{
	using System;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Windows.Input;
	using RENLEZA.Aoi.Enums;
	using RENLEZA.Aoi.ViewModels;

	public interface ITabNavigationService : INotifyPropertyChanged
	{
		ICommand CommandNext { get; }

		ICommand CommandPrevious { get; }

		AoiTabItemViewModel SelectedTabItem { get; set; }

		ObservableCollection<AoiTabItemViewModel> TabModels { get; }

		void Initialize();

		void GoToStartTab();

		void GoToTab(PageOrder requiredTab);

		void ResetTabs();

		void SetTabVisibility();

		event EventHandler TabVisibilityCompletedHandler;
	}
}
