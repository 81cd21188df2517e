/*
 * Drives a back or next button from the wizard's current page. The flag given at construction
 * picks the page's NextPage or PreviousPage as the destination. The button is enabled only while
 * that destination exists, and pressing it asks the current page to request navigation there.
 */
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Contracts.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.ViewModels
{
    /// <summary>
    /// A back or next button: it asks the current page to go to the page before or after it.
    /// </summary>
    public class WizardNavigationButtonViewModel : ViewModelBase
    {
        private readonly bool _isNext;
        private IWizardPage _currentPage;

        public WizardNavigationButtonViewModel(bool isNext)
        {
            _isNext = isNext;
            NavigateCommand = new DelegateCommand(Navigate, CanNavigate);
        }

        public ICommand NavigateCommand { get; private set; }

        public IWizardPage CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(nameof(CurrentPage));
                // IsEnabled is computed from the current page rather than stored, so it must be
                // re-announced whenever the page is replaced.
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public bool IsEnabled
        {
            get { return CanNavigate(); }
        }

        private IWizardPage DestinationPage
        {
            get { return _currentPage == null ? null : (_isNext ? _currentPage.NextPage : _currentPage.PreviousPage); }
        }

        private bool CanNavigate()
        {
            return DestinationPage != null;
        }

        private void Navigate()
        {
            // ICommand.Execute can be called even when CanExecute is false, so the destination is
            // checked again before use.
            if (CanNavigate())
            {
                _currentPage.RequestNavigation(DestinationPage);
            }
        }
    }
}
