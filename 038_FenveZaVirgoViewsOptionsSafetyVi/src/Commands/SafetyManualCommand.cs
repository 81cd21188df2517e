using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Web;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Define the <see cref="SafetyManualCommand"/> class.
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class SafetyManualCommand : SafetyHelpCommand
    {
        #region Private Fields

        private const string SafetyManualUrl = @"http://www.drive-manuals.example/MiS210";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyManualCommand"/> class.
        /// </summary>
        public SafetyManualCommand()
            : base(SR.SafetyManualCommand_Title, "Options.SafetyViews.SafetyManualCommand", SR.SafetyManualCommand_Tooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SafetyManualCommand.png");
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// Returns a value indicating whether the command can be executed in the given context.
        /// </summary>
        /// <param name="commandContext">The context in which the command will be executed.</param>
        /// <returns>True when execution is possible; otherwise false.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always enabled: opening the manual needs no drive, connection or safety state.
            return true;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Debug("Opening Safety manual at {0}", SafetyManualUrl);
            try
            {
                // Opens the manual through the web launcher rather than a local file, so failure
                // is reported to the user instead of thrown.
                WebUriLauncher.Launch(SafetyManualUrl);
            }
            catch (Exception ex)
            {
                // Any launch failure is shown to the user and logged with the exception message;
                // the command never rethrows.
                var text = string.Format(SR.SafetyManualCommand_FileOpenError, ex.Message);
                MessageDialog.Error(text);
                Logger.Error(text);
            }
        }

        #endregion Protected Methods
    }
}
