namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using System.Windows;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.Virgo.ProjectActivity.Constants;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Core;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using FenveZa.Services.UI.Workspace;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    
    /// <summary>
    /// Launches Scope tool
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class ScopeToolCommand : SafetyCommand
    {
        private const string ScopeToolViewId = "Virgo.UI.Views.GT8.Scope";

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ScopeToolCommand()
            : base(SR.ScopeCommand_Title, "Options.SafetyViews.ScopeToolCommand", typeof(DeviceControlCommand), SR.ScopeCommand_Tooltip)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 95; } }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Determines whether the Scope tool can be launched
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns><see langword="true" /> if this command can be executed; otherwise <see langword="false" />.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            IOption option = mgr?.SafetyOption;
            if (option != null
                && mgr.IsIdentified != false
                && mgr.IsOperatingOrTesting
                && mgr.IsConfigurationMatched
                && mgr.MinimumVersionIsSatisfied)
            {
                // Channels 1 to 4 are checked; one enabled channel is enough to enable the
                // command.
                for (int ch = 1; ch <= 4; ++ch)
                {
                    // Make sure ScopeXValInSource parameter is > 1 ... 1 = None
                    IParameter p = option.Parameter($"Scope{ch}InSource");
                    if (IsChannelEnabled(p))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Configures the drive's Scope traces and launches the Scope tool
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ScopeToolCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // A null manager does not return here, because null == false is false; the null check
            // below catches that case.
            if (mgr?.IsOperatingOrTesting == false)
            {
                return; // Not operating or testing
            }

            IDrive drive = mgr?.ParentDrive;
            IOption option = mgr?.SafetyOption;
            // Without a drive or an option there are no parameters to point at, so nothing is
            // changed.
            if (drive == null || option == null)
            {
                return; // Shouldn't happen
            }

            bool haveEnabledChannel = false;
            bool showedPrompt = false;
            for (int ch = 1; ch <= 4; ++ch)
            {
                // Make sure ScopeXValInSource parameter is > 1 ... 1 = None
                IParameter srcParam = option.Parameter($"Scope{ch}InSource");
                if (!IsChannelEnabled(srcParam))
                {
                    continue;
                }

                haveEnabledChannel = true;

                // Make sure ScopeTraceXSource is configured
                IParameter trcParam = drive.Parameter($"ScopeTrace{ch}Source");
                if (trcParam == null)
                {
                    continue;
                }

                // Check to see where the Scope is configured
                IParameter configParam = mgr.SetupMenu.Parameter($"ScopeOut{ch}");
                if (configParam == null)
                {
                    continue;
                }

                // Calculate the Pr/mMPP value for this Safety's Scope configuration parameter
                PValue configKeyValue = new PValue(configParam.MenuNumber * 1000 + configParam.Number, 3);

                // The value in the drive parameter
                PValue trcPValue = trcParam.GetValue();

                // If no configuration, just configure the Trace to point to the Safety
                if (trcPValue == (PValue)decimal.Zero)
                {
                    trcParam.Value = configKeyValue;
                    continue;
                }

                // If the Scope Trace is pointing to something else, prompt the user to override
                if (trcPValue != configKeyValue)
                {
                    // No need to prompt for each Scope parameter
                    if (!showedPrompt)
                    {
                        // Prompt!
                        MessageBoxResult ans = MessageDialog.YesNo(SR.ScopeReconfigQuestion);
                        // Answering No returns at once, so traces set on earlier channels stay
                        // changed and the view is not opened.
                        if (MessageBoxResult.No == ans)
                        {
                            // Doesn't want to configure
                            return;
                        }

                        showedPrompt = true;
                    }

                    // Configure the Scope
                    trcParam.Value = configKeyValue;
                }
            }

            // Launch the Scope tool here!
            if (haveEnabledChannel)
            {
                // The view opens only if at least one channel is enabled, even when no trace
                // needed changing.
                Core.IoC.TryGetInstance<IGlobalWorkspaceManager>()?.ActiveWorkspace?.OpenView(ScopeToolViewId, drive, null);
            }

            Logger.Info("SAFETY_COMMAND: ScopeToolCommand Complete");
        }

        #endregion Protected Methods

        #region Private Methods

        private bool IsChannelEnabled(IParameter p)
        {
            // The source value must be above 1 because 1 means None; a missing parameter counts as
            // disabled.
            return p != null && (double)p.Value > 1;
        }

        #endregion Private Methods
    }
}
