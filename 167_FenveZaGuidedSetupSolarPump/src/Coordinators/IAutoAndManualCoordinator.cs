/*
 * Declares a coordinator that raises property changes and exposes, for auto and manual mode setup,
 * groups of parameter models and terminal I/O models. Alongside them it has boolean flags for
 * which groups apply and two settable long switches. It covers control input mode, keypad,
 * watchdog, run delay, reference selection, and monitoring.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IAutoAndManualCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> ControlInputModeModels { get; }

        IEnumerable<IParameterModel> KeypadConfigurationModels { get; }

        IEnumerable<IIoParameterModel> AutoAndManualTerminalIoModels { get; }

        bool TerminalIoSetupApplicable { get; }

        bool KeypadSetupApplicable { get; }

        IEnumerable<IIoParameterModel> NotStopTerminalIoModels { get; }

        IEnumerable<IParameterModel> ControlWordWatchdogModels { get; }

        /// <summary>
        /// One of only two settable members. It is a long rather than a bool, so implementations
        /// decide which numbers mean required.
        /// </summary>
        long IsControlWordWatchdogRequired { get; set; }

        bool ControlWordWatchdogSetupApplicable { get; }

        bool ControlWordWatchdogControlSetupApplicable { get; }

        IEnumerable<IParameterModel> RunDelayModels { get; }

        long IsRunDelayRequired { get; set; }

        bool RunDelayControlSetupApplicable { get; }

        IEnumerable<IParameterModel> MinMaxReferenceModels { get; }
        /// <summary>
        /// The reference-select models come paired with preset and analog applicability flags, for
        /// auto and manual mode alike.
        /// </summary>
        IEnumerable<IParameterModel> AutoModeReferenceSelectModels { get; }

        bool AutoPresetReferenceApplicable { get; }

        bool AutoAnalogReferenceApplicable { get; }

        IEnumerable<IParameterModel> AutoModePresetReferenceModels { get; }

        IEnumerable<IIoParameterModel> AutoModeAnalogReferenceModels { get; }

        IEnumerable<IParameterModel> ManualModeReferenceSelectModels { get; }

        bool ManualPresetReferenceApplicable { get; }

        bool ManualAnalogReferenceApplicable { get; }

        IEnumerable<IParameterModel> ManualModePresetReferenceModels { get; }

        IEnumerable<IIoParameterModel> ManualModeAnalogReferenceModels { get; }

        /// <summary>
        /// Monitoring is split into three collections: boolean, value and word models.
        /// </summary>
        IEnumerable<IParameterModel> AutoAndManualBoolMonitoringModels { get; }

        IEnumerable<IParameterModel> AutoAndManualValueMonitoringModels { get; }

        IEnumerable<IParameterModel> AutoAndManualWordMonitoringModels { get; }

    }
}
