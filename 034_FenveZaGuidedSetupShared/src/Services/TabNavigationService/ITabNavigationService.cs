/*
 * Tab navigation contract: next and previous commands, the selected tab and an observable list of
 * tabs. It has calls to initialize, to jump to the start tab or to a page descriptor's tab, to
 * reset tabs and to set tab visibility, plus a plain event named TabVisibilityCompletedHandler.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Shared.Services.TabNavigationService
{
    /// <summary>
    /// Interface for handling dynamic navigation between setup page tabs.
    /// </summary>
    public interface ITabNavigationService : INotifyPropertyChanged
    {
        event EventHandler TabVisibilityCompletedHandler;

        ICommand CommandNext { get; }

        ICommand CommandPrevious { get; }

        AoiTabItemViewModel SelectedTabItem { get; set; }

        ObservableCollection<AoiTabItemViewModel> TabModels { get; }

        void Initialize();

        void GoToStartTab();

        void GoToTab(IPageDescriptor requiredTab);

        void ResetTabs();

        void SetTabVisibility();
    }
}
