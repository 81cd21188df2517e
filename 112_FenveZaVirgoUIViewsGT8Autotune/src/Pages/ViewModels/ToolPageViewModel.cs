namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels
{
    using Main.ViewModels;
    using DriveViewCommon.Wizards.Pages;

    /// <summary>
    /// Defines a common base class for all view-models that are specific to this tool.
    /// </summary>
    public abstract class ToolPageViewModel : WizardPageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolPageViewModel"/> class.
        /// </summary>
        protected ToolPageViewModel()
        {
        }

        /// <summary>
        /// Initialises this view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal abstract void Initialise(MainViewModel mainViewModel);

        /// <summary>
        /// Whether the wizard may go on to the next page (the page's questions answered, its conditions met).
        /// </summary>
        internal virtual bool CanGoForward
        {
            get { return true; }
        }
    }
}
