/*
 * Describes a command run against project drives. Besides ICommand, it carries display text, an
 * image, timing and prompt flags, and events for enabled state and progress.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Events;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    public interface IProjectCommand : ICommand
    {
        event EventHandler<CommandEnabledEventArgs> IsEnabled;
        event EventHandler<CommandProgressEventArgs> ProgressChanged;
        string Name { get; }
        string ToolTip { get; }
        Uri ImageUri { get; }
        bool OnlineOnlyCommand { get; }
        int PostCommandDelay { get; }
        bool PromptContinueOnExecute { get; }
        bool SupportsProgress { get; }
        bool IsBackground { get; }

        bool RequiresPreOnlineCheck { get; }
        /// <summary>
        /// Per-drive inclusion test, whose out parameter carries a reason string alongside the
        /// result.
        /// </summary>
        bool DetermineInclusion(DriveOverview driveOverview, out string reason);
        /// <summary>
        /// Offers both a deferred form, returned as a function to run later, and an asynchronous
        /// form.
        /// </summary>
        Func<bool> PerformAction(object projectObject);
        Task<bool> PerformActionAsync(object projectObject);
    }
}
