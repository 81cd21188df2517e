/*
 * Writes a subclass-chosen value to a drive's OupEnable parameter when run with a drive overview
 * as context.
 */
using NLog;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    internal abstract class UserProgramCommand : OverviewCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal abstract int WriteValue { get; }

        public override void Execute(object context)
        {
            DriveOverview driveOverview = context as DriveOverview;
            // Other context types are ignored without any message.
            if (driveOverview != null)
            {
                IParameter enableParameter = driveOverview.ProjectDrive.Parameter("OupEnable");
                if (enableParameter != null)
                {
                    // Without a connection nothing is written, and the write's result is not
                    // checked here.
                    driveOverview.DriveConnection?.WriteParameterValue(enableParameter.MenuNumber, enableParameter.Number, WriteValue);
                }
                else
                {
                    // A missing parameter is only logged as a warning, and no write is attempted.
                    Logger.Warn($"Failed to find parameter 'OupEnable' for drive {driveOverview?.ProjectDrive?.Classifier?.DeviceName}");
                }
            }
        }
    }
}
