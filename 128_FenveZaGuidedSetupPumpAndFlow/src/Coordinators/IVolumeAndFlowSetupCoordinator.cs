/*
 * Defines what a volume-and-flow setup coordinator exposes on top of ICoordinator. There are two
 * settable long answers, one on whether a flow meter is fitted and one on low flow detection.
 * Read-only Applicable flags sit alongside the parameter model collections for each flow meter,
 * scaling and low flow section.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    public interface IVolumeAndFlowSetupCoordinator : ICoordinator
    {
        /// <summary>
        /// This answer is held as a long rather than a bool, so callers compare it with numeric
        /// values.
        /// </summary>
        long IsAFlowMeterFitted { get; set; }
        bool FlowMeterConfigurationApplicable { get; }
        IEnumerable<IIoParameterModel> FlowMeterIoModels { get; }
        IEnumerable<IParameterModel> FlowScalingModels { get; }
        IEnumerable<IParameterModel> VolumeScalingModels { get; }
        long IsLowFlowDetectionRequired { get; set; }
        bool LowFlowDetectionConfigurationApplicable { get; }
        IEnumerable<IParameterModel> LowFlowStopModels { get; }
        bool FlowMeterTypeSelectionApplicable { get; }
        IEnumerable<IParameterModel> FlowMeterTypeModels { get; }
        bool VolumeScalingUnitSetupApplicable { get; }
        bool FlowMeterAnalogConfigurationApplicable { get; }
        IEnumerable<IParameterModel> FlowMeterAnalogInputModeModels { get; }
        IEnumerable<IParameterModel> VolumeScalingAnalogMinMaxModels { get; }
        IEnumerable<IParameterModel> VolumeScalingAnalogTimeBaseModels { get; }
    }
}
