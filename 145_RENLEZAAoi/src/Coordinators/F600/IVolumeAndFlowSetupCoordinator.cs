namespace RENLEZA.Aoi.Coordinators.F600 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;

    /// <summary>
    /// Volume And Flow Setup coordinator.
    /// </summary>
    public interface IVolumeAndFlowSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating whether a flow meter is fitted.
        /// </summary>
        long IsAFlowMeterFitted { get; set; }

        /// <summary>
        /// Gets a value indicating whether flow meter setup is applicable.
        /// </summary>
        bool FlowMeterConfigurationApplicable { get; }

        /// <summary>
        /// Gets the flow meter I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> FlowMeterIoModels { get; }

        /// <summary>
        /// Gets the flow scaling mode models.
        /// </summary>
        IEnumerable<IParameterModel> FlowScalingModels { get; }

        /// <summary>
        /// Gets the Volume Scaling models.
        /// </summary>
        IEnumerable<IParameterModel> VolumeScalingModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether low flow detection is required.
        /// </summary>
        long IsLowFlowDetectionRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether low flow detection configuration is applicable.
        /// </summary>
        bool LowFlowDetectionConfigurationApplicable { get; }

        /// <summary>
        /// Gets the Low Flow Stop models.
        /// </summary>
        IEnumerable<IParameterModel> LowFlowStopModels { get; }

        /// <summary>
        /// Gets a value indicating whether flow meter type selection is applicable.
        /// </summary>
        bool FlowMeterTypeSelectionApplicable { get; }

        /// <summary>
        /// Gets the type of the flow meter models.
        /// </summary>
        IEnumerable<IParameterModel> FlowMeterTypeModels { get; }

        /// <summary>
        /// Gets a value indicating whether volume scaling unit setup is applicable.
        /// </summary>
        bool VolumeScalingUnitSetupApplicable { get; }

        /// <summary>
        /// Gets a value indicating whether flow meter analog configuration is applicable.
        /// </summary>
        bool FlowMeterAnalogConfigurationApplicable { get; }

        /// <summary>
        /// Gets the flow meter analog input mode models.
        /// </summary>
        IEnumerable<IParameterModel> FlowMeterAnalogInputModeModels { get; }

        /// <summary>
        /// Gets the Volume Scaling Analog Min Max models.
        /// </summary>
        IEnumerable<IParameterModel> VolumeScalingAnalogMinMaxModels { get; }

        /// <summary>
        /// Gets the Volume Scaling Analog Time Base models.
        /// </summary>
        IEnumerable<IParameterModel> VolumeScalingAnalogTimeBaseModels { get; }
    }
}
