/*
 * A drive-overview section titled from a string resource and sorted first (Index 0).
 * MotorToolInfo.GetSection returns it while the drive's active trip is one of its motor trip ids.
 */
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor.DriveOverview
{
    public sealed class MotorErrorSection : DriveOverviewSectionBase
    {
        public MotorErrorSection(IToolInfo parentToolInfo): base(parentToolInfo)
        {
            this.Header = SR.MotorErrorSectionHeader;
        }

        /// <summary>
        /// Get-only auto property, so the constructor is the only place it is set.
        /// </summary>
        public override object Header
        {
            get; 
        }

        public override int Index
        {
            get
            {
                return 0;
            }
        }
    }
}
