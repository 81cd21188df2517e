/*
 * Watches the drive's "OupStatus" parameter and turns each new value into a DeviceStatus. That
 * status holds a localized caption, a tooltip and an image file name describing the user program
 * state.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    internal class ConnectedDriveProgram : SimpleMonitoredProperty
    {
        public ConnectedDriveProgram(IDrive drive)
        {
            var programStatusParameter = drive.Parameter("OupStatus");
            // When the drive has no such parameter, MonitoredParameterNumber is left unset, so
            // this property has nothing to watch.
            if (programStatusParameter != null)
            {
                MonitoredParameterNumber = new ParameterNumber(programStatusParameter);
            }
        }

        public DeviceStatus ProgramStatus { get; private set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);

            int opStatus = newValue.AsInt;
            string caption, tooltip, imageFilename;
            // 0 maps to stopped, 1 to running and 2 to exception. For example, a value of 1 gives
            // the running caption with "UserProgramRunning.png".
            switch (opStatus)
            {
                case 0:
                    caption = SR.UserProgramStopped;
                    tooltip = SR.UserProgramStopped_ToolTip;
                    imageFilename = "UserProgramStopped.png";
                    break;
                case 1:
                    caption = SR.UserProgramRunning;
                    tooltip = SR.UserProgramRunning_ToolTip;
                    imageFilename = "UserProgramRunning.png";
                    break;
                case 2:
                    caption = SR.UserProgramException;
                    tooltip = SR.UserProgramException_ToolTip;
                    imageFilename = "UserProgramException.png";
                    break;
                // Any other code still replaces ProgramStatus, but with a status whose caption,
                // tooltip and image are all null.
                default:
                    caption = null;
                    tooltip = null;
                    imageFilename = null;
                    break;
            }

            ProgramStatus = new DeviceStatus
            {
                Caption = caption,
                ToolTip = tooltip,
                ImageFilename = imageFilename
            };
        }
    }
}
