/*
 * Declares a read-only status view made of eleven sequences of parameter models. They cover big
 * display, command, operational, stopped, digital and analogue IO, pump word, PID, flow and
 * volume, and miscellaneous indications. Nothing here is settable, so callers only read the
 * sequences and follow updates through PropertyChanged.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    /// <summary>
    /// Unlike most of the other coordinator interfaces, this one has no IIoParameterModel sequences
    /// and no bool flags.
    /// </summary>
    public interface IStatusCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> StatusBigDisplayIndicationContentModels { get; }

        IEnumerable<IParameterModel> StatusCommandIndicationContentModels { get; }
        IEnumerable<IParameterModel> StatusOperationalIndicationContentModels { get; }
        IEnumerable<IParameterModel> StatusStoppedIndicationContentModels { get; }

        IEnumerable<IParameterModel> StatusIODigitalIndicationContentModels { get; }
        IEnumerable<IParameterModel> StatusIOAnalogIndicationContentModels { get; }

        IEnumerable<IParameterModel> PumpWordIndicationContentModels { get; }
        IEnumerable<IParameterModel> PumpPIDIndicationContentModels { get; }

        IEnumerable<IParameterModel> FlowAndVolumeIndicationContentModels { get; }
        IEnumerable<IParameterModel> FlowAndVolumeIndicationDigitalContentModels { get; }

        IEnumerable<IParameterModel> MiscellaneousFeaturesIndicationContentModels { get; }
    };
}
