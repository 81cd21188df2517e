using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    /// <summary>
    /// Pid Thresholds Setup coordinator.
    /// </summary>
    public interface IPidThresholdsCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the High Threshold models.
        /// </summary>
        IEnumerable<IParameterModel> HighThresholdModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to Trip the drive when Pid feedback is too high.
        /// </summary>
        long TripTheDriveIfPidGoesTooHigh { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to Trip the drive when Pid feedback is too low.
        /// </summary>
        long TripTheDriveIfPidGoesTooLow { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether high trip threshold Configuration is applicable.
        /// </summary>
        bool HighTripThresholdConfigApplicable { get; }

        /// <summary>
        /// Gets a value indicating whether high threshold configuration is applicable.
        /// </summary>
        bool PIDFeedbackHighSleepEnableConfiguration { get; }

        /// <summary>
        /// Gets the Pid Feedback High Sleep models.
        /// </summary>
        IEnumerable<IParameterModel> PIDFeedbackHighSleepEnableModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether low threshold configuration is applicable.
        /// </summary>
        bool LowTripThresholdConfigApplicable { get; }

        /// <summary>
        /// Gets the High Trip Threshold models.
        /// </summary>
        IEnumerable<IParameterModel> HighTripThresholdModels { get; }

        /// <summary>
        /// Gets the Low Threshold models.
        /// </summary>
        IEnumerable<IParameterModel> LowThresholdModels { get; }

        /// <summary>
        /// Gets the setup error message.
        /// </summary>
        string SetupErrorMessage { get; }
    }
}
