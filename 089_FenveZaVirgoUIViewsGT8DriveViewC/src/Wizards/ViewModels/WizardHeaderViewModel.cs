using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Help.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Pages;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.ViewModels
{
    /// <summary>
    /// The strip above a wizard: its pages (for the progress display), back and next buttons and
    /// the help launcher for the tool's help parameter.
    /// </summary>
    public class WizardHeaderViewModel : ViewModelBase
    {
        public WizardHeaderViewModel(PageCollection pages, IParameter helpParameter)
        {
            Pages = pages;
            HelpLauncher = new HelpLauncherViewModel(helpParameter);
            BackButton = new WizardNavigationButtonViewModel(false);
            NextButton = new WizardNavigationButtonViewModel(true);
        }

        public PageCollection Pages { get; private set; }

        public HelpLauncherViewModel HelpLauncher { get; private set; }

        public WizardNavigationButtonViewModel BackButton { get; private set; }

        public WizardNavigationButtonViewModel NextButton { get; private set; }
    }
}
