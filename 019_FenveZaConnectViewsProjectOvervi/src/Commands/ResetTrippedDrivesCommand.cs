/*
 * Resets the drives in the project overview that are both communicating and tripped, reusing the
 * batch reset and result reporting of its base class.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Connect.Views.ProjectOverview.Strings;

    internal class ResetTrippedDrivesCommand : ResetMultipleDrivesCommand
    {
        public ResetTrippedDrivesCommand()
        {
            this.Text = SR.ResetTrippedDrives_Title;
            this.ToolTip = SR.ResetTrippedDrives_ToolTip;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ResetTrippedDrivesCommand.png");
        }

        internal override string LogDescription
        {
            get
            {
                return "tripped drives";
            }
        }

        internal override string NoneMessage
        {
            get
            {
                return SR.ResetTrippedDrives_None;
            }
        }

        internal override bool DetermineInclusion(DriveOverview driveOverview)
        {
            // Because of short-circuit evaluation, the trip status is read only for drives with
            // active comms. A communicating drive without a trip is omitted.
            return driveOverview.DriveConnection.HasActiveComms && driveOverview.DriveStatusSegment.IsTripped;
        }
    }
}
