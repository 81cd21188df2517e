/*
 * Starts or stops a drive's user program by writing the subclass's WriteValue to its "OupEnable"
 * parameter. CanExecute is inherited, so the command is enabled only for a DriveOverview that has
 * a connection.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Parameters.Values;
    using NLog;

    internal abstract class UserProgramCommand : OverviewCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal abstract int WriteValue { get; }

        public override void Execute(object context)
        {
            var driveOverview = context as DriveOverview;
            if (driveOverview != null)
            {
                var resetParameter = driveOverview.ProjectDrive.Parameter("OupEnable");
                if (resetParameter != null)
                {
                    // The null-conditional skips the write when the connection is null, and the
                    // result of the write is not checked.
                    driveOverview.DriveConnection?.WriteParameterValue(
                        resetParameter.MenuNumber,
                        resetParameter.Number,
                        (PValue)this.WriteValue);
                }
                else
                {
                    Logger.Warn(
                        "Failed to find parameter 'OupEnable' for drive " + driveOverview?.ProjectDrive?.Classifier?.DeviceName);
                }
            }
        }
    }
}
