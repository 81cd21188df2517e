/*
 * Base tool info for the motor and feedback tool. It supplies identity, sort order, image and help
 * id, and it creates a MotorTool on demand. CheckToolStatus shows or hides the entry from the
 * device's current mode. When the error-section GUID is requested, GetSection returns a
 * MotorErrorSection if the drive's active trip id is in MotorTrips; otherwise it defers to the
 * base.
 */
using System;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Parameters;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics.DriveOverview;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor.DriveOverview;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public abstract class MotorToolInfo : ToolInfoBase
    {
        /// <summary>
        /// Trip ids that GetSection treats as motor-related, tested with Contains, so order is
        /// irrelevant.
        /// </summary>
        private static readonly int[] MotorTrips = new[]
                                                   {
                                                       5,
                                                       7,
                                                       20,
                                                       24,
                                                       25,
                                                       161,
                                                       162,
                                                       163,
                                                       164,
                                                       189,
                                                       190,
                                                       192,
                                                       193,
                                                       194,
                                                       195,
                                                       196,
                                                       197,
                                                   };

        public override Guid Guid => MotorToolFactory.MotorGuid;

        public override int Index => ToolOrder.SetupNode.MotorFeedback;

        public override string Category => ToolInfoBase.DriveSetupWorkspace;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/MotorAndFeedback.png");

        public override string HelpId => "tool-Motor";

        public override ToolType ToolType => ToolType.Standalone;

        protected MotorToolInfo(IWorkspaceDrive device) : base(device)
        {
            this.Header = SR.MotorToolInfo_Header;
        }

        protected override ITool CreateTool()
        {
            return new MotorTool(this);
        }

        /// <summary>
        /// Hidden while the device reports no mode or its mode's enum value is 4. Mode must
        /// implement IEnum, or the cast throws InvalidCastException.
        /// </summary>
        public override void CheckToolStatus()
        {
            // The null-conditional chain yields null when WorkspaceDrive or Device is null, and
            // casting null succeeds. In that case mode is null and the tool is hidden instead of
            // throwing.
            var mode = (IEnum)this.WorkspaceDrive?.Device?.Mode;
            // Example: a mode value of 4 gives Visible false, while 3 gives Visible true.
            this.Visible = mode != null && !(mode.Value == 4L);
        }

        public override IToolSection GetSection(Guid requestingToolGuid)
        {
            // Every condition must hold. DriveHealth must be a DriveHealth instance, a null trip
            // fails the check, and WorkspaceDrive itself is not null-checked. Example: trip id 20
            // yields a MotorErrorSection, while id 21 falls through to the base.
            if (requestingToolGuid == ErrorSection.Guid &&
                this.WorkspaceDrive.DriveHealth is DriveHealth driveHealth &&
                driveHealth.ActiveTrip != null &&
                MotorTrips.Contains(driveHealth.ActiveTrip.Id))
            {
                // A new section is created on each matching request; nothing is cached.
                return new MotorErrorSection(this);
            }

            return base.GetSection(requestingToolGuid);
        }
    }
}
