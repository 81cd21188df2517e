namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using System;
    using System.Diagnostics;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.Virgo.ProjectActivity.Constants;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Common.Utils;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

    /// <summary>
    /// Class that represents the command that launches the safety Sistema Web
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class SistemaHelpCommand : SafetyHelpCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Address of the Sistema help page
        /// </summary>
        private const string SistemaUrl = "https://support.example/connect/safety/sistema";

        /// <summary>
        /// Constructor
        /// </summary>
        public SistemaHelpCommand()
            : base(SR.SistemaHelpCommand_Title, "Options.SafetyViews.SistemaHelpCommand", SR.SistemaHelpCommand_Tooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SISTEMA_WEB.png");
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 95; } }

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
            Logger.Debug($"Launching Sistema help URL: {SistemaUrl}");

            try
            {
                // The address is handed to the shell, which opens it in the default handler;
                // failures go to the catch below.
                Process.Start(new ProcessStartInfo(SistemaUrl));
            }
            catch (Exception ex)
            {
                // The error is shown to the user and logged, and the command stays usable for
                // another try.
                string msg = string.Format(SR.SistemaHelpCommand_FailedToLaunch, ex.Message);
                MessageDialog.Error(msg);
                Logger.Error(msg);
            }
        }
    }
}
