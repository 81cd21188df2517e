/*
 * Declares what a PID setup view reads and sets on its coordinator: parameter and I/O model
 * collections for feedback, setpoints and gains, boolean applicability flags, and three read-write
 * long selections. Because it extends INotifyPropertyChanged, an implementer can tell a bound view
 * to read a flag or collection again after a selection changes.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Models.Io;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    public interface IPidSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> PidFeedbackModels { get; }

        long IsMoreThanOneSetpointRequired { get; set; }

        IEnumerable<IParameterModel> SetpointModels { get; }

        bool SetpointIoSetupApplicable { get; }

        /// <summary>
        /// Setpoint wiring is exposed as I/O models, unlike the plain parameter models in
        /// SetpointModels.
        /// </summary>
        IEnumerable<IIoParameterModel> SetpointIoModels { get; }

        long IsDifferentialGainRequired { get; set; }

        IEnumerable<IParameterModel> PropIntGainModels { get; }

        bool DiffGainSetupApplicable { get; }

        IEnumerable<IParameterModel> DiffGainModels { get; }

        long PidErrorResponseInverted { get; set; }

        IEnumerable<IParameterModel> FixedFrequencyOrSpeedModels { get; }

        bool IsFixedFrequencyOrSpeedApplication { get; }

        IEnumerable<IParameterModel> PidDisabledModels { get; }

        bool FixedFrequencyOrSpeedConfigApplicable { get; }
        /// <summary>
        /// PID feedback analog input wiring comes as I/O models, and its mode choices as plain
        /// parameter models.
        /// </summary>
        IEnumerable<IIoParameterModel> PidFeedbackAnalogInputIoModels { get; }
        IEnumerable<IParameterModel> PidFeedbackAnalogInputModeModels { get; }
    }
}
