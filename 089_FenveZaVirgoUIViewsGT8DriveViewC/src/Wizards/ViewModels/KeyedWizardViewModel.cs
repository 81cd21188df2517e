/*
 * A wizard view model that holds one current page from a PageCollection built by a
 * PageFactoryBase, and moves to another page whenever the current one raises NavigationRequested.
 * InitialiseWizard must run first: it stores the optional summary, builds the pages and creates
 * the header, which then opens the first page. Page changes made here go through GoToPage, which
 * points the header's Back and Next buttons at the destination before the CurrentPage setter
 * unhooks and deactivates the old page, then hooks, validates and activates the new one.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Navigation.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels;
using System;
using System.Linq.Expressions;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.ViewModels
{
  public abstract class KeyedWizardViewModel : KeyedMainViewModel
  {
    private IWizardPage _currentPage;

    public WizardHeaderViewModel WizardHeader { get; private set; }

    public IWizardPage CurrentPage
    {
      get
      {
        return _currentPage;
      }
      private set
      {
        if (_currentPage != value)
        {
          // Unhook from old page and deactivate
          if (_currentPage != null)
          {
            // Unsubscribing here means a page that is no longer current cannot trigger further
            // navigation.
            _currentPage.NavigationRequested -= OnCurrentPage_NavigationRequested;
            _currentPage.DeactivatePage();
          }

          // Update the current page
          _currentPage = value;

          // Hook into new page
          _currentPage.NavigationRequested += OnCurrentPage_NavigationRequested;

          // Update visual indications of progress
          Pages.UpdateProgressLocations(_currentPage);

          // Update visibility of the summary pane
          if (WizardSummary != null)
          {
            RaisePropertyChanged(() => IsWizardSummaryVisible);

            if (IsWizardSummaryVisible)
            {
              WizardSummary.PopulateWizardSummaryElements();
            }
          }
          // Validate and activate the new wizard page
          _currentPage.ValidatePage();
          _currentPage.ActivatePage();

          // Notify subscribers that the current page has changed
          RaisePropertyChanged(() => CurrentPage);
          RaiseEvent(CurrentPageChanged);
        }
      }
    }

    public event EventHandler CurrentPageChanged;

    protected PageCollection Pages { get; private set; }

    public bool IsWizardSummaryVisible
    {
      // False when there is no summary or the wizard is on its first page, so the summary pane
      // shows only from the second page onward.
      get { return WizardSummary != null && !CurrentPage.Equals(Pages.First); }
    }

    public WizardSummaryViewModelBase WizardSummary { get; private set; }

    protected abstract FenveZa.Parameters.IParameter HelpParameter { get; }

    protected void InitialiseWizard(PageFactoryBase pageFactory)
    {
      InitialiseWizard(pageFactory, null);
    }

    protected void InitialiseWizard(PageFactoryBase pageFactory, WizardSummaryViewModelBase wizardSummary)
    {
      WizardSummary = wizardSummary;
      // Pages must be set before AddWizardHeader, because the header constructor and the first
      // GoToPage both read it.
      Pages = pageFactory.CreatePages();

      AddWizardHeader();
    }

    protected void GoToPage(IWizardPage destinationPage)
    {
      WizardHeader.BackButton.CurrentPage = destinationPage;
      WizardHeader.NextButton.CurrentPage = destinationPage;
      CurrentPage = destinationPage;
    }

    private void AddWizardHeader()
    {
      WizardHeader = new WizardHeaderViewModel(Pages, HelpParameter);
      // Called only after WizardHeader is assigned, because GoToPage sets the current page on its
      // Back and Next buttons.
      GoToPage(Pages.First); // Go to first page and update UI
    }

    private void OnCurrentPage_NavigationRequested(object sender, NavigationEventArgs e)
    {
      GoToPage(e.DestinationPage);
    }
  }
}
