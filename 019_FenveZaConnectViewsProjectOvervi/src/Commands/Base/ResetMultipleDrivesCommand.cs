/*
 * Resets every drive in a project overview that a subclass selects, then reports the counts to the
 * user. Subclasses supply the selection test, the log text and the message shown when nothing was
 * selected. Execute walks DriveOverviews once, sends each selected drive through ResetDrive from
 * the base class, and tallies succeeded, failed and omitted drives. Those tallies decide which
 * dialog appears and whether it is a warning.
 */
using System.Collections.Generic;
using NLog;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    internal abstract class ResetMultipleDrivesCommand : ResetDriveCommandBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // Log description
        internal abstract string LogDescription { get;}

        // Message displayed if none of the drives have a trip
        internal abstract string NoneMessage { get; }

        // Method used to determine if the drive needs resetting
        internal abstract bool DetermineInclusion(Drives.DriveOverview driveOverview);

        /// <summary>
        /// Execute if the context is a ProjectOverviewViewModel
        /// </summary>
        public override bool CanExecute(object context)
        {
            // Only a project overview view model is accepted, because Execute reads its
            // DriveOverviews list.
            return context is ProjectOverviewViewModel;
        }

        ///  <summary>
        ///  Reset multiple drives command
        ///  </summary>
        public override void Execute(object context)
        {
            ProjectOverviewViewModel projectOverviewViewModel = context as ProjectOverviewViewModel;
            if (projectOverviewViewModel != null)
            {
                Logger.Debug($"Starting to reset {LogDescription}.");

                // Every drive lands in exactly one of the three tallies, so succeeded plus failed
                // plus omitted always equals drivesCount.
                int resetSucceeded = 0;
                int resetFailed = 0;
                int resetOmitted = 0;
                int drivesCount = 0;
                foreach (Drives.DriveOverview driveOverview in projectOverviewViewModel.DriveOverviews)
                {
                    drivesCount++;
                    if (DetermineInclusion(driveOverview))
                    {
                        if (ResetDrive(driveOverview))
                        {
                            resetSucceeded++;
                        }
                        else
                        {
                            resetFailed++;
                        }
                    }
                    else
                    {
                        resetOmitted++;
                    }
                }

                Logger.Debug($"Finished resetting {LogDescription}: succeeded={resetSucceeded}, failed={resetFailed}, " +
                    $"omitted={resetOmitted}, total={drivesCount}.");

                // When all drives are omitted, NoneMessage is shown. This also happens when the
                // list is empty, since both counts stay zero. For example, 3 drives with none
                // selected gives 3 == 3.
                if (resetOmitted == drivesCount)
                {
                    MessageDialog.Info(NoneMessage, Text);
                }
                else
                {
                    // Only non-zero tallies enter the report, joined by commas. For example, 2
                    // succeeded and 1 omitted yields two parts and no failure part.
                    List<string> reportParts = new List<string>();
                    if (resetSucceeded > 0)
                    {
                        reportParts.Add(string.Format(SR.ResetDrives_Succeeded, resetSucceeded));
                    }
                    if (resetFailed > 0)
                    {
                        reportParts.Add(string.Format(SR.ResetDrives_Failed, resetFailed));
                    }
                    if (resetOmitted > 0)
                    {
                        reportParts.Add(string.Format(SR.ResetDrives_Omitted, resetOmitted));
                    }
                    string report = string.Join(", ", reportParts);

                    string message = string.Format(SR.ResetDrives_Results, report);
                    // Any single failure turns the result dialog into a warning.
                    if (resetFailed > 0)
                    {
                        MessageDialog.Warning(message, Text);
                    }
                    else
                    {
                        MessageDialog.Info(message, Text);
                    }
                }
            }
        }
    }
}
