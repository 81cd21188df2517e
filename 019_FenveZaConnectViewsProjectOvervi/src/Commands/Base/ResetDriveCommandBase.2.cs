/*
 * Resets a single drive by writing a fixed value to its reset parameter over the drive's live
 * connection, and returns whether the write succeeded. Subclasses decide which drives to reset and
 * how the results are reported.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Devices;
    using FenveZa.Parameters.Values;
    using NLog;

    internal abstract class ResetDriveCommandBase : OverviewCommand
    {
        /// <summary>
        /// Write this value into the appropriate reset register in the drive to designate a user trip
        /// </summary>
        private const int UserTripDriveResetValue = 100;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        protected bool ResetDrive(DriveOverview driveOverview)
        {
            var status = false;

            // KeypadPlus products use the "UserError" parameter, and all other products use
            // "UserTrip".
            var resetParameter = Products.IsOneOf(driveOverview.ProjectDrive.Classifier, Products.KeypadPlus)
                ? driveOverview.ProjectDrive.Parameter("UserError")
                : driveOverview.ProjectDrive.Parameter("UserTrip");

            // A missing parameter logs a warning and returns false. A null connection returns
            // false without logging.
            if (resetParameter != null)
            {
                if (driveOverview.DriveConnection != null)
                {
                    Logger.Debug("Resetting drive '" + driveOverview.ProjectDrive.DisplayNameWithAddress + "'.");
                    // The returned status is whatever WriteParameterValue reports for writing 100.
                    status = driveOverview.DriveConnection.WriteParameterValue(
                        resetParameter.MenuNumber,
                        resetParameter.Number,
                        (PValue)UserTripDriveResetValue);
                }
            }
            else
            {
                Logger.Warn("Failed to find parameter UserTrip for drive " + driveOverview?.ProjectDrive?.Classifier?.DeviceName);
            }

            return status;
        }
    }
}
