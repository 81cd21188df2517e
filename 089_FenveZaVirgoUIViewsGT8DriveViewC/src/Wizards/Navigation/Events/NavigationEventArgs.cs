using System;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Navigation.Events
{
    /// <summary>
    /// Carries the page a wizard page asks to go to.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(IWizardPage destinationPage)
        {
            DestinationPage = destinationPage;
        }

        public IWizardPage DestinationPage { get; private set; }
    }
}
