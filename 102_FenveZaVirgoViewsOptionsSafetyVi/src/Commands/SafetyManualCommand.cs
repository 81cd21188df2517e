namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using System;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Common.Utils;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Web;

    /// <summary>
    /// Class that represents the command that launches the safety Configuration and Use Manual
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class SafetyManualCommand : SafetyHelpCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Address of the safety manual
        /// </summary>
        private const string SafetyManualUrl = "http://www.support.example/connect/safety/manual";

        /// <summary>
        /// Constructor
        /// </summary>
        public SafetyManualCommand()
            : base(SR.SafetyManualCommand_Title, "Options.SafetyViews.SafetyManualCommand", SR.SafetyManualCommand_Tooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SafetyManualCommand.png");
        }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can execute</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Always enabled
            return true;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Debug("Opening Safety manual at {0}", SafetyManualUrl);

            try
            {
                // The parameter may not be an option, in which case the manual opens without
                // option query values.
                IOption option = commandContext.Parameter as IOption;
                // This address is built separately from SafetyManualUrl, so changing the constant
                // alone does not change what is opened.
                string manualViewUrl = "http://www.support.example/connect/safety/manual?$SYSINFO$";
                // Both the product value and the version are appended only when a classifier
                // exists, so the query is never half-filled.
                if (option?.Classifier != null)
                {
                    // Add the option id and version as startup parameters
                    manualViewUrl += string.Format("&optid={0}&optver={1}", option.Classifier.Product.Value, option.Classifier.Version);
                }

                // Any failure from building or launching the address is caught below and shown to
                // the user rather than thrown.
                WebUriLauncher.Launch(manualViewUrl);
            }
            catch (Exception ex)
            {
                // The error is shown in a dialog and also logged so that launch failures stay
                // visible.
                string msg = string.Format(SR.SafetyManualCommand_FileOpenError, ex.Message);
                MessageDialog.Error(msg);
                Logger.Error(msg);
            }
        }
    }
}
