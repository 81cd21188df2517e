namespace RENLEZA.Aoi.Coordinators.Pid.H300 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Enums.H300;
    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Pid Setup coordinator.
    /// </summary>
    public interface IPidSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets a value indicating whether the Pid setup is applicable.
        /// </summary>
        bool PidSetupApplicable { get; }

        /// <summary>
        /// Gets the Pid Feedback models.
        /// </summary>
        IEnumerable<IParameterModel> PidFeedbackModels { get; }

        /// <summary>
        /// Gets or sets the pid reference source.
        /// </summary>
        PidReferenceType PidReferenceSource { get; set; }

        /// <summary>
        /// Gets the Pid Reference Fixed models.
        /// </summary>
        IEnumerable<IParameterModel> PidReferenceFixedModels { get; }

        /// <summary>
        /// Gets the Pid Reference Analog models.
        /// </summary>
        IEnumerable<IParameterModel> PidReferenceAnalogModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Differential gain (Kd) is required.
        /// </summary>
        long IsDifferentialGainRequired { get; set; }

        /// <summary>
        /// Gets the Pid Proportional Gain models.
        /// </summary>
        IEnumerable<IParameterModel> PropIntGainModels { get; }

        /// <summary>
        /// Gets a value indicating whether the Differential gain setup is applicable.
        /// </summary>
        bool DiffGainSetupApplicable { get; }

        /// <summary>
        /// Gets the Pid Differential Gain models.
        /// </summary>
        IEnumerable<IParameterModel> DiffGainModels { get; }

        /// <summary>
        /// Gets or set a value indicating whether Pid Output Limiting is Required.
        /// </summary>
        long PidOutputLimitingRequired { get; set; }

        /// <summary>
        /// Gets the Pid Output Limiting models.
        /// </summary>
        IEnumerable<IParameterModel> PidOutputLimitingModels { get; }

        /// <summary>
        /// Gets a value indicating whether Pid Output Limiting Setup is Applicable.
        /// </summary>
        bool PidOutputLimitingSetupApplicable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Pid Error Response is Inverted.
        /// </summary>
        long PidErrorResponseInverted { get; set; }
    }
}
