/*
 * Stops a drive's user program by writing 0 to its "OupEnable" parameter through the shared
 * user-program base.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Strings;

    internal class StopUserProgramCommand : UserProgramCommand
    {
        internal StopUserProgramCommand()
        {
            this.Text = SR.UserProgram_Stop;
            this.ToolTip = SR.UserProgram_Stop_ToolTip;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/StopUserProgram.png");
        }

        /// <summary>
        /// Value written to disable the user program; Run writes 1.
        /// </summary>
        internal override int WriteValue
        {
            get
            {
                return 0;
            }
        }
    }
}
