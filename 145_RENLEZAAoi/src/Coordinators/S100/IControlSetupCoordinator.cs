namespace RENLEZA.Aoi.Coordinators.S100 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Control Setup coordinator.
    /// </summary>
    public interface IControlSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Reference Configuration models.
        /// </summary>
        IEnumerable<IParameterModel> ReferenceConfigurationModels { get; }

        /// <summary>
        /// Gets the Speed Reference models.
        /// </summary>
        IEnumerable<IParameterModel> SpeedReferenceModels { get; }

        /// <summary>
        /// Gets a value indicating whether Is Speed Reference Setup Applicable.
        /// </summary>
        bool SpeedReferenceSetupApplicable { get; }

        /// <summary>
        /// Gets the Speed Reference Modes specified as Nullable Key value pair.
        /// </summary>
        IEnumerable<NullableKeyValuePair<long, string>> MotorSpeedControlConfigurationPairs { get; }

        /// <summary>
        /// Gets or sets the Selected Motor Speed Control Configuration.
        /// </summary>
        long SelectedMotorSpeedControlConfiguration { get; set; }

        /// <summary>
        /// Gets a value indicating whether Hardware Enable configuration is required.
        /// </summary>
        bool HardwareEnableSetupApplicable { get; }

        /// <summary>
        /// Gets or sets whether Hardware Enable configuration is required or not.
        /// </summary>
        long HardwareEnableEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether Run Permit configuration is required.
        /// </summary>
        bool RunPermitSetupApplicable { get; }

        /// <summary>
        /// Gets or sets whether Run Permit configuration is required or not.
        /// </summary>
        long RunPermitEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether the Jog Setup is applicable.
        /// </summary>
        bool JogSetupApplicable { get; }

        /// <summary>
        /// Gets the Jog Configuration models.
        /// </summary>
        IEnumerable<IParameterModel> JogConfigurationModels { get; }
    }
}
