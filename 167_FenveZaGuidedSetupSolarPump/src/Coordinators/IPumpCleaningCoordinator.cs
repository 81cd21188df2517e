/*
 * Declares a pump cleaning coordinator. It has three writable long settings, each beside a
 * read-only bool, plus sequences of IO, profile and monitoring models. PropertyChanged lets views
 * follow changes.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IPumpCleaningCoordinator : ICoordinator, INotifyPropertyChanged
    {
        /// <summary>
        /// This is a settable long, like the other two Is... properties here, and the interface
        /// sets no range on it.
        /// </summary>
        long IsPumpCleaningRequired { get; set; }
        bool PumpCleaningSetupApplicable { get; }

        long IsPumpAbleToRunBackwards { get; set; }
        bool PumpAbleToRunBackwardsApplicable { get; }

        IEnumerable<IIoParameterModel> ManualCleanInputContentModels { get; }

        IEnumerable<IParameterModel> TimeIntervalCleaningContentModels { get; }
        long IsTimeIntervalCleaningRequired { get; set; }
        bool TimeIntervalCleaningSetupApplicable { get; }

        IEnumerable<IParameterModel> PumpCleaningProfileContentModels { get; }
        IEnumerable<IParameterModel> PumpCleaningMonitoringContentModels { get; }
        IEnumerable<IParameterModel> PumpCleaningMonitoringBitsContentModels { get; }
    };
}
