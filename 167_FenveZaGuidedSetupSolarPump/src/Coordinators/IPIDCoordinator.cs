/*
 * Declares the contract for a coordinator of the pump PID setup. It exposes one message string,
 * per-section sequences of parameter models, and read-only bool flags beside the optional high and
 * low threshold sections. Callers read the sequences and can subscribe to PropertyChanged to learn
 * when values change. The only inputs this interface accepts are the two writable long properties.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IPIDCoordinator : ICoordinator, INotifyPropertyChanged
    {
        string PIDDisabledErrorMessage { get; }

        /// <summary>
        /// Only this sequence uses IIoParameterModel; every other sequence here uses
        /// IParameterModel.
        /// </summary>
        IEnumerable<IIoParameterModel> PumpPIDAnalogFeedbackContentModels { get; }
        IEnumerable<IParameterModel> PumpPIDFeedbackSetupModels { get; }
        IEnumerable<IParameterModel> PumpPIDFeedbackLossSpeedModels { get; }
        bool PumpPIDFeedbackLossSpeedApplicable { get; }
        IEnumerable<IParameterModel> PumpPIDSetpointContentModels { get; }
        IEnumerable<IParameterModel> PumpPIDGainsContentModels { get; }
        IEnumerable<IParameterModel> PumpPIDErrorResponseContentModels { get; }
        IEnumerable<IParameterModel> PumpPIDHighThresholdContentModels { get; }
        /// <summary>
        /// This is a writable long, not a bool, and the interface sets no range on it. The same
        /// holds for IsPumpPIDLowThresholdRequired.
        /// </summary>
        long IsPumpPIDHighThresholdRequired { get; set; }
        bool PumpPIDHighThresholdControlSetupApplicable { get; }
        IEnumerable<IParameterModel> PumpPIDLowThresholdContentModels { get; }
        long IsPumpPIDLowThresholdRequired { get; set; }
        bool PumpPIDLowThresholdControlSetupApplicable { get; }
        IEnumerable<IParameterModel> PumpPIDMonitoringContentModels { get; }
    };
}
