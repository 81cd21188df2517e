using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command to open the Scope tool configured for the safety option's trace channels.
    /// </summary>
    [ExportCommand(ContextNames.ProjectContext)]
    public class ScopeToolCommand : SafetyCommand
    {
        #region Private Fields

        private const string ScopeToolViewId = @"Virgo.UI.Views.GT8.Scope";

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeToolCommand"/> class.
        /// </summary>
        public ScopeToolCommand()
            : base(SR.ScopeCommand_Title, "Options.SafetyViews.ScopeToolCommand", typeof(Services.Devices.DeviceControlCommand), SR.ScopeCommand_Tooltip)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating the sort index of the command.
        /// </summary>
        public override int SortIndex
        {
            get
            {
                return 95;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Returns a value that indicates whether the command can execute in the given context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        /// True if the command can be executed, false otherwise.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = this.GetSafetyManager(commandContext);
            var safetyOption = safetyManager?.SafetyOption;
            // IsIdentified is compared with false so that an unknown (null) identification still
            // allows the scope; only a definite false blocks it.
            if (safetyOption != null && safetyManager.IsIdentified != false && safetyManager.IsOperatingOrTesting &&
                safetyManager.IsConfigurationMatched && safetyManager.MinimumVersionIsSatisfied)
            {
                // Channels are numbered 1 to 4 and match the parameter names Scope1InSource to
                // Scope4InSource.
                for (var i = 1; i <= 4; ++i)
                {
                    var traceInParam = safetyOption.Parameter($"Scope{i}InSource");
                    if (IsChannelEnabled(traceInParam))
                    {
                        // Node provides at least 1 trace input, trace header can be opened
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ScopeToolCommand Starting");
            var safetyManager = this.GetSafetyManager(commandContext);
            // A null manager passes this check and is caught by the drive and option null check
            // below.
            if (safetyManager?.IsOperatingOrTesting == false)
            {
                // Drive transition to disabled will auto-close any open trace header
                //  ...should never see this
                return;
            }

            var drive = safetyManager?.ParentDrive;
            var safetyOption = safetyManager?.SafetyOption;
            if (drive == null || safetyOption == null)
            {
                return;
            }

            var activateTraceViewer = false;
            var firstMismatch = true;
            for (var i = 1; i <= 4; ++i)
            {
                var traceInParam = safetyOption.Parameter($"Scope{i}InSource");
                if (IsChannelEnabled(traceInParam))
                {
                    // Node provides at least 1 trace input, trace header can be opened
                    activateTraceViewer = true;
                    var traceOutParam = drive.Parameter($"ScopeTrace{i}Source");
                    if (traceOutParam != null)
                    {
                        var mirrorUserVarParam = safetyManager.SetupMenu.Parameter($"ScopeOut{i}");
                        if (mirrorUserVarParam != null)
                        {
                            // The trace source encodes menu and parameter number as menu * 1000 +
                            // number with 3 decimals; for example menu 21, parameter 5 gives
                            // 21005.
                            var reconfigValue = new PValue(
                                mirrorUserVarParam.MenuNumber * 1000 + mirrorUserVarParam.Number, 3);
                            var currentValue = traceOutParam.GetValue();
                            // A zero source means the channel was never set, so it is overwritten
                            // without asking.
                            if (currentValue == decimal.Zero)
                            {
                                // Scope tool config is pristine
                                traceOutParam.Value = reconfigValue;
                            }
                            else
                            {
                                // Scope tool has been (at least partially) configured - check for safety mismatch
                                if (currentValue != reconfigValue)
                                {
                                    // The user is asked only on the first differing channel; a Yes
                                    // applies to every later mismatch and a No aborts before any
                                    // further channel is changed, though earlier zero channels
                                    // stay rewritten.
                                    if (firstMismatch)
                                    {
                                        firstMismatch = false;

                                        // Ask user whether to reconfigure
                                        var answer = MessageDialog.YesNo(SR.ScopeReconfigQuestion);
                                        if (answer == System.Windows.MessageBoxResult.No)
                                        {
                                            return;
                                        }
                                    }

                                    traceOutParam.Value = reconfigValue;
                                }
                            }
                        }
                    }
                }
            }

            if (activateTraceViewer)
            {
                // Open Scope Tool view
                var workspaceManager = Core.IoC.TryGetInstance<Services.UI.Workspace.IGlobalWorkspaceManager>();
                // The scope view opens only if at least one channel is enabled; a missing
                // workspace manager silently skips it.
                workspaceManager?.ActiveWorkspace?.OpenView(ScopeToolViewId, drive);
            }

            Logger.Info("SAFETY_COMMAND: ScopeToolCommand Complete");
        }

        private bool IsChannelEnabled(IParameter p)
        {
            // A channel counts as enabled only when its source value is above 1; null parameters
            // or values give false.
            return (double?)p?.Value > 1;
        }
        #endregion Protected Methods
    }
}
