/*
 * Declares what a hand-off-auto setup view reads and sets on its coordinator: collections of
 * parameter models and I/O parameter models, boolean applicability flags, and three read-write
 * long selections. Because it extends INotifyPropertyChanged, an implementer can announce when a
 * collection or flag changes, so a bound view reads it again. Yes/no choices here are typed as
 * long, not bool.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Models.Io;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    public interface IHandOffAutoSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> SwitchingSelectionModels { get; }

        bool TerminalIoSetupApplicable { get; }

        IEnumerable<IIoParameterModel> HandAndAutoTerminalIoModels { get; }

        bool RemoteControlInterfacesSetupApplicable { get; }

        /// <summary>
        /// One of the three settable members; the other two are
        /// HandModeSelectionAutomaticallyTimesOut and IsPowerUpInAutoRequired.
        /// </summary>
        long IsControlWordWatchdogRequired { get; set; }

        bool WatchdogControlSetupApplicable { get; }

        IEnumerable<IParameterModel> RemoteControlModels { get; }

        IEnumerable<IParameterModel> ControlStatusAlarmModels { get; }

        IEnumerable<IParameterModel> HandReferencesModels { get; }

        IEnumerable<IParameterModel> HandModeTimeoutModels { get; }

        long HandModeSelectionAutomaticallyTimesOut { get; set; }

        bool HandModeTimeoutSetupApplicable { get; }
            bool KeypadSetupApplicable { get; }
        long IsPowerUpInAutoRequired { get; set; }
        IEnumerable<IParameterModel> HandModeDigitalModels { get; }
        /// <summary>
        /// Hand mode analog input wiring is exposed as I/O models, while its mode choices below are
        /// plain parameter models.
        /// </summary>
        IEnumerable<IIoParameterModel> HandModeAnalogInputIoModels { get; }
        IEnumerable<IParameterModel> HandModeAnalogInputModeModels { get; }
        bool HandModeDigitalSetupApplicable { get; }
        bool HandModeAnalogSetupApplicable { get; }
    }
}
