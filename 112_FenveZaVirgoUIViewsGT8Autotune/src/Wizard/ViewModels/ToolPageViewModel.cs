namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Wizard.ViewModels
{
    using DriveViewCommon.Wizards.Pages;
    using Main.ViewModels;

    /// <summary>
    /// Abstract view model class for a page within the tool wizard.
    /// </summary>
    public abstract class ToolPageViewModel : WizardPageViewModel
    {
        #region methods

        /// <summary>
        /// Initialise this page given the necessary data.
        /// </summary>
        /// <param name="mainViewModel">
        /// The main view model of the Autotune tool.
        /// </param>
        internal abstract void Initialise(MainViewModel mainViewModel);

        #endregion 
    }
}
