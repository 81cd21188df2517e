/*
 * Resets every drive in a project overview that a subclass selects, then reports the outcome.
 * Execute walks the view model's DriveOverviews and asks DetermineInclusion about each one. It
 * resets the included drives through ResetDrive and counts successes, failures and omissions.
 * LogDescription names the batch in debug logs, and NoneMessage is shown when nothing was
 * selected.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    using System.Collections.Generic;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Connect.Views.ProjectOverview.ViewModels;
    using NLog;

    internal abstract class ResetMultipleDrivesCommand : ResetDriveCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal abstract string LogDescription { get; }

        internal abstract string NoneMessage { get; }

        /// <summary>
        /// Overrides the base check because this command works on the whole
        /// ProjectOverviewViewModel rather than on a single DriveOverview, so no connection is
        /// required here.
        /// </summary>
        public override bool CanExecute(object context)
        {
            var projectOverviewVm = context as ProjectOverviewViewModel;
            return projectOverviewVm != null;
        }

        public override void Execute(object context)
        {
            var projectOverviewVm = context as ProjectOverviewViewModel;
            if (projectOverviewVm != null)
            {
                Logger.Debug("Starting to reset " + LogDescription + ".");
                var successCount = 0;
                var failCount = 0;
                var omitCount = 0;
                var totalCount = 0;
                foreach (var driveVm in projectOverviewVm.DriveOverviews)
                {
                    // Each drive adds to exactly one other counter, so successCount + failCount +
                    // omitCount always equals totalCount.
                    totalCount++;
                    if (this.DetermineInclusion(driveVm))
                    {
                        var status = this.ResetDrive(driveVm);
                        if (status)
                        {
                            successCount++;
                        }
                        else
                        {
                            failCount++;
                        }
                    }
                    else
                    {
                        omitCount++;
                    }
                }

                Logger.Debug(
                    "Finished resetting "
                    + LogDescription
                    + ": succeeded="
                    + successCount
                    + ", failed="
                    + failCount
                    + ", omitted="
                    + omitCount
                    + ", total="
                    + totalCount
                    + ".");

                // Also true when there are no drives at all (0 == 0), so an empty project shows
                // NoneMessage rather than a results summary.
                if (omitCount == totalCount)
                {
                    MessageDialog.Info(this.NoneMessage, this.Text);
                }
                else
                {
                    // Only non-zero counts are listed. For example, 2 succeeded, 0 failed and 1
                    // omitted yields the succeeded and omitted phrases, joined by ", " inside the
                    // results text.
                    var resultsList = new List<string>();
                    if (successCount > 0)
                    {
                        resultsList.Add(string.Format(Strings.SR.ResetDrives_Succeeded, successCount));
                    }

                    if (failCount > 0)
                    {
                        resultsList.Add(string.Format(Strings.SR.ResetDrives_Failed, failCount));
                    }

                    if (omitCount > 0)
                    {
                        resultsList.Add(string.Format(Strings.SR.ResetDrives_Omitted, omitCount));
                    }

                    var resultsText = string.Join(", ", resultsList);
                    var infoText = string.Format(Strings.SR.ResetDrives_Results, resultsText);

                    // Any failure raises the dialog to a warning; otherwise it is informational.
                    if (failCount > 0)
                    {
                        MessageDialog.Warning(infoText, this.Text);
                    }
                    else
                    {
                        MessageDialog.Info(infoText, this.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which drives to reset. Drives that return false are counted as omitted and are
        /// never written to.
        /// </summary>
        internal abstract bool DetermineInclusion(DriveOverview driveOverview);
    }
}
