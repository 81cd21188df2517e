namespace RENLEZA.Aoi.Coordinators.Pid.F600 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;

    /// <summary>
    /// Pid Setup coordinator.
    /// </summary>
    public interface IPidSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Pid Feedback Analog Input I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> PidFeedbackAnalogInputIoModels { get; }

        /// <summary>
        /// Gets the Pid Feedback Analog Input Mode models.
        /// </summary>
        IEnumerable<IParameterModel> PidFeedbackAnalogInputModeModels { get; }
        
        /// <summary>
        /// Gets the Pid Feedback models.
        /// </summary>
        IEnumerable<IParameterModel> PidFeedbackModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether More than one Pid Reference Setpoint is required.
        /// </summary>
        long IsMoreThanOneSetpointRequired { get; set; }
        
        /// <summary>
        /// Gets the Pid Reference Setpoint models.
        /// </summary>
        IEnumerable<IParameterModel> SetpointModels { get; }

        /// <summary>
        /// Gets a value indicating whether the Pid Reference Setpoint I/O setup is applicable.
        /// </summary>
        bool SetpointIoSetupApplicable { get; }

        /// <summary>
        /// Gets the Pid Reference Setpoint I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> SetpointIoModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Differential gain (Kd) is required.
        /// </summary>
        long IsDifferentialGainRequired { get; set; }
        
        /// <summary>
        /// Gets the Pid Proportional Gain models.
        /// </summary>
        IEnumerable<IParameterModel> PropIntGainModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether pid proportional gain setup is applicable.
        /// </summary>
        bool DiffGainSetupApplicable { get; }

        /// <summary>
        /// Gets the diff gain models.
        /// </summary>
        IEnumerable<IParameterModel> DiffGainModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Pid Error Response is Inverted.
        /// </summary>
        long PidErrorResponseInverted { get; set; }
        
        /// <summary>
        /// Gets the Fixed Frequency Or Speed models.
        /// </summary>
        IEnumerable<IParameterModel> FixedFrequencyOrSpeedModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether Is Fixed Frequency Or Speed Application.
        /// </summary>
        bool IsFixedFrequencyOrSpeedApplication { get; }
        
        /// <summary>
        /// Gets the Pid Settings When Pid Is Disabled models.
        /// </summary>
        IEnumerable<IParameterModel> PidDisabledModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether fixed frequency configuration is applicable.
        /// </summary>
        bool FixedFrequencyOrSpeedConfigApplicable { get; }
    }
}
