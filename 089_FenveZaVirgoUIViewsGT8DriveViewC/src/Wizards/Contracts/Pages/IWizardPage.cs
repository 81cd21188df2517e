using System;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Navigation.Events;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages
{
    /// <summary>
    /// One page of a tool wizard. Pages are linked to their neighbours by the page collection and
    /// ask the wizard to move through NavigationRequested.
    /// </summary>
    public interface IWizardPage
    {
        event EventHandler<NavigationEventArgs> NavigationRequested;

        IWizardPage PreviousPage { get; set; }

        IWizardPage NextPage { get; set; }

        /// <summary>
        /// Where the page stands relative to the current page, for the progress display.
        /// </summary>
        WizardPageProgress Progress { get; set; }

        void Initialise();

        void ValidatePage();

        void ActivatePage();

        void DeactivatePage();

        /// <summary>
        /// Asks the wizard to go to the given page.
        /// </summary>
        void RequestNavigation(IWizardPage destinationPage);
    }
}
