/*
 * Resets one drive from its overview entry and then shows a brief progress dialog. Its text,
 * tooltip and image are copied from the registered "ResetDeviceCommand", so both commands look the
 * same.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Commands.UI;
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Connect.Views.ProjectOverview.Strings;
    using FenveZa.Core;
    using NLog;

    internal class ResetDriveCommand : ResetDriveCommandBase
    {
        /// <summary>
        /// Seconds the progress dialog stays open after it renders.
        /// </summary>
        private const int NoOfSecondsOpen = 1;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal ResetDriveCommand()
        {
            Logger.Debug("Creating ResetDriveCommand");
            var resetDeviceCommand = IoC.GetInstance<ICommandManager>().GetCommandByName("ResetDeviceCommand");
            this.Text = resetDeviceCommand.Text;
            this.ToolTip = resetDeviceCommand.ToolTip;
            this.ImageUri = resetDeviceCommand.ImageUri;
        }

        public override void Execute(object context)
        {
            var driveOverview = context as DriveOverview;
            if (driveOverview == null)
            {
                return;
            }

            // The reset result is ignored. The dialog appears after the write call returns,
            // whether or not the write succeeded.
            this.ResetDrive(driveOverview);
            new CommandInProgressDialog(SR.ResetDrive_InProgress, SR.ResetDrive_InProgressTitle, NoOfSecondsOpen);
        }
    }
}
