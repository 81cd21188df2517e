/*
 * Declares a start-and-stop coordinator's surface. It holds sequences of parameter and IO models
 * for the wake and sleep, pipe fill, flow switch, tank level, no-flow and timer scheduling
 * sections, plus monitoring sequences. Several sections come as a group of models, a writable long
 * and a read-only bool.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IStartAndStopCoordinator : ICoordinator, INotifyPropertyChanged
    {
        /// <summary>
        /// These two read-only feature flags have no settable value paired with them, unlike the
        /// later Applicable flags.
        /// </summary>
        bool PIDDisabledSwitchFeatureOff { get; }
        bool NoFlowInPipeFillSwitchFeatureApplicable { get; }

        IEnumerable<IParameterModel> WakeAndSleepContentModels { get; }

        IEnumerable<IParameterModel> WakeAndSleepPreSleepContentModels { get; }
        /// <summary>
        /// This is one of four writable longs in the interface; the interface sets no range on any
        /// of them.
        /// </summary>
        long IsWakeAndSleepPreSleepRequired { get; set; }
        bool WakeAndSleepPreSleepControlSetupApplicable { get; }

        IEnumerable<IParameterModel> PipeFillModeContentModels { get; }
        IEnumerable<IParameterModel> PipeFillContentModels { get; }
        bool PipeFillContentApplicable { get; }

        IEnumerable<IIoParameterModel> FlowSwitchIoContentModels { get; }

        IEnumerable<IParameterModel> TankLevelHighSwitchContentModels { get; }
        long IsTankLevelHighSwitchRequired { get; set; }
        bool TankLevelHighSwitchControlSetupApplicable { get; }
        IEnumerable<IIoParameterModel> TankLevelHighSwitchIoContentModels { get; }

        IEnumerable<IParameterModel> NoFlowSwitchContentModels { get; }
        long IsNoFlowSwitchRequired { get; set; }
        bool NoFlowSwitchControlSetupApplicable { get; }

        /// <summary>
        /// This section's models are IIoParameterModel, not IParameterModel as in the other paired
        /// sections.
        /// </summary>
        IEnumerable<IIoParameterModel> TimerSchedulingInputIoContentModels { get; }
        long IsTimerSchedulingInputRequired { get; set; }
        bool TimerSchedulingInputControlSetupApplicable { get; }

        IEnumerable<IParameterModel> StartAndStopMonitoringContentModels { get; }
        IEnumerable<IParameterModel> StartAndStopMonitoringBitsContentModels { get; }
    };
}
