namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Help.ViewModels
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Core;
    using FenveZa.Parameters;
    using FenveZa.Services.Help;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Strings;

    /// <summary>
    /// The Help Launcher View Model.
    /// </summary>
    public class HelpLauncherViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null when the constructor gets no parameter. That null is what IsVisible reports
        /// as hidden.
        /// </summary>
        private readonly IParameter _helpParameter;
        /// <summary>
        /// Filled only by the SatisfyImports call in the constructor, so it stays null for an
        /// instance built without a parameter.
        /// </summary>
        [Import] private IHelpService _helpService = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpLauncherViewModel"/> class.
        /// </summary>
        /// <param name="helpParameter">The parameter to which the help applies. Can be null - in which case the
        /// VM will not be configured (i.e. Visible == false) </param>
        public HelpLauncherViewModel(IParameter helpParameter)
        {
            // For a null parameter, ShowParameterHelpCommand and ToolTip also stay null. Bindings
            // to them must tolerate null.
            if (helpParameter != null)
            {
                // Imports are satisfied before the command is created, so the first CanExecute
                // query can already see the help service.
                IoC.SatisfyImports(this);
                ShowParameterHelpCommand = new DelegateCommand(DoShowParameterHelp, DoCanShowParameterHelp);
                _helpParameter = helpParameter;
                // Format slot {0} takes the parameter identifier and slot {1} takes its caption.
                ToolTip = string.Format(SR.ShowHelpTooltip, _helpParameter.Identifier, _helpParameter.Caption);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Help Launcher should be visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _helpParameter != null; }
        }

        /// <summary>
        /// Gets the command bound to the Help Launcher - Shows the parameter's help.
        /// </summary>
        public ICommand ShowParameterHelpCommand { get; private set; }

        /// <summary>
        /// Gets the Tool Tip to bind to edit fields.
        /// </summary>
        public string ToolTip { get; private set; }

        private void DoShowParameterHelp()
        {
            // HelpService may be null.
            if (_helpService != null)
            {
                // The command exists only when _helpParameter is non-null, so the parameter passed
                // here is never null.
                _helpService.ShowHelp(_helpParameter, false);
            }
        }

        private bool DoCanShowParameterHelp()
        {
            // HelpService may be null.
            return _helpService != null && _helpService.IsHelpAvailableForObject(_helpParameter);
        }
    }
}
