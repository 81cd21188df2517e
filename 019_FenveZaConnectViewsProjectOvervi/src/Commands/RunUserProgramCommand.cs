/*
 * Starts a drive's user program by writing 1 to its "OupEnable" parameter through the shared
 * user-program base.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Strings;

    internal class RunUserProgramCommand : UserProgramCommand
    {
        internal RunUserProgramCommand()
        {
            this.Text = SR.UserProgram_Run;
            this.ToolTip = SR.UserProgram_Run_ToolTip;
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/RunUserProgram.png");
        }

        /// <summary>
        /// Value written to enable the user program; Stop writes 0.
        /// </summary>
        internal override int WriteValue
        {
            get
            {
                return 1;
            }
        }
    }
}
