/*
 * Validates taking a device online against its offline copy: Validate runs the check, Cancel stops
 * it, and ProgressEvent carries progress. Result, the Has flags with their descriptions,
 * IsDriveActive and LastFailureReason expose the outcome, while DatabaseVersionMatchChecker
 * compares an offline and an online device's database versions.
 */
using System;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Tasks;

namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    public interface IOnlineValidator
    {
        #region Properties

        event EventHandler<ProgressEventArgs> ProgressEvent;
        
        IDevice OnlineDrive { get; }

        IDevice OfflineDrive { get; }

        OnlineValidationResult Result { get; }

        bool HasDifferentModel { get; }

        bool HasDifferentPowerModules { get; }

        bool HasDifferentMode { get; }

        bool HasDifferentVersion { get; }

        bool IsDriveActive { get; }

        string DifferentModelDescription { get; }

        string DifferentPowerModulesDescription { get; }

        string DifferentModeDescription { get; }

        string LastFailureReason { get; }

        #endregion

        #region Methods

        void Validate();
        void Cancel();

        DatabaseVersionMatchResult DatabaseVersionMatchChecker(IDevice offlineDevice, IDevice onlineDevice);
        #endregion  
    }
}
