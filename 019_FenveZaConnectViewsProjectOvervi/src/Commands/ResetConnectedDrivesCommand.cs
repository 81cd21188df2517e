/*
 * Resets every drive in the project overview that currently has active communications, using the
 * batch reset and result reporting of its base class.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Connect.Views.ProjectOverview.Strings;

    internal class ResetConnectedDrivesCommand : ResetMultipleDrivesCommand
    {
        public ResetConnectedDrivesCommand()
        {
            this.Text = SR.ResetConnectedDrives_Title;
            this.ToolTip = SR.ResetConnectedDrives_ToolTip;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ResetConnectedDrivesCommand.png");
        }

        internal override string LogDescription
        {
            get
            {
                return "connected drives";
            }
        }

        internal override string NoneMessage
        {
            get
            {
                return SR.ResetConnectedDrives_None;
            }
        }

        /// <summary>
        /// Only drives with active comms are written to. The rest are counted as omitted, and if
        /// all drives are omitted the none message appears.
        /// </summary>
        internal override bool DetermineInclusion(DriveOverview driveOverview)
        {
            return driveOverview.DriveConnection.HasActiveComms;
        }
    }
}
