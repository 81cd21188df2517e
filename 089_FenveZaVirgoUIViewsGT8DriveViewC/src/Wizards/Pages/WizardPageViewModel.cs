/*
 * Base for wizard page view models. Each page holds links to the pages before and after it, and a
 * progress value that notifies the view only when it changes. It also has empty steps a page may
 * override, and RequestNavigation, which hands a destination to whatever handles
 * NavigationRequested.
 */
using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Navigation.Events;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages
{
    /// <summary>
    /// Base of a wizard page's view model; a page overrides the steps it takes part in.
    /// </summary>
    public abstract class WizardPageViewModel : ViewModelBase, IWizardPage
    {
        private WizardPageProgress _progress;

        public event EventHandler<NavigationEventArgs> NavigationRequested;

        public IWizardPage PreviousPage { get; set; }

        public IWizardPage NextPage { get; set; }

        public WizardPageProgress Progress
        {
            get { return _progress; }
            set
            {
                // An equal value raises no PropertyChanged.
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged(nameof(Progress));
                }
            }
        }

        public virtual void Initialise()
        {
        }

        public virtual void ValidatePage()
        {
        }

        public virtual void ActivatePage()
        {
        }

        public virtual void DeactivatePage()
        {
        }

        /// <summary>
        /// A null destination raises nothing, so the first or last page can pass its missing
        /// neighbour without checking it.
        /// </summary>
        public void RequestNavigation(IWizardPage destinationPage)
        {
            if (destinationPage != null)
            {
                NavigationRequested?.Invoke(this, new NavigationEventArgs(destinationPage));
            }
        }
    }
}
