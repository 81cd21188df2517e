using NLog;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Connect.Views.ProjectOverview.Commands.Base
{
    /// <summary>
    /// Class to handle a trip reset on a drive
    /// </summary>
    internal abstract class ResetDriveCommandBase : OverviewCommand
    {
        /// <summary>
        /// Unidrive prevariant drives take their reset through this parameter instead of the
        /// standard user trip one.
        /// </summary>
        private const string UserErrorParameter = "UserError";     // User Error parameter for Unidrive with User Programs
        private const string UserTripParameter = "UserTrip";       // Standard reset eventually for Unidrive with User programs
        /// <summary>
        /// Writing this value to the chosen trip parameter is what requests the reset.
        /// </summary>
        private const int UserTripDriveResetValue = 100;           // User Trip Drive Reset value
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Create a versioning reset on a drive
        /// </summary>
        /// <param name="driveOverview">The drive to perform the reset on</param>
        /// <returns>True if the command was sent successfully</returns>
        protected bool ResetDrive(DriveOverview driveOverview)
        {
            bool result = false;

            // The product check picks which parameter receives the reset value. A missing
            // parameter lands in the warning branch.
            IParameter parameter = Products.IsOneOf(driveOverview.ProjectDrive.Classifier, Products.UnidrivePrevariants) ? driveOverview.ProjectDrive.Parameter(UserErrorParameter) : driveOverview.ProjectDrive.Parameter(UserTripParameter);
            if (parameter != null)
            {
                // With no live connection nothing is written or logged, and the method returns
                // false, so the caller counts it as a failure.
                if (driveOverview.DriveConnection != null)
                {
                    Logger.Debug($"Resetting drive '{driveOverview.ProjectDrive.DisplayNameWithAddress}'.");
                    result = driveOverview.DriveConnection.WriteParameterValue(parameter.MenuNumber, parameter.Number, new PValue(UserTripDriveResetValue));
                }
            }
            else
            {
                Logger.Warn($"Failed to find parameter {UserTripParameter} for drive {driveOverview?.ProjectDrive?.Classifier?.DeviceName}");
            }
            return result;
        }
    }
}
