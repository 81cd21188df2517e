/*
 * Declares a coordinator that raises property changes and exposes the cascade I/O and parameter
 * models for the leader and assist roles, plus monitoring.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface ICascadeCoordinator : ICoordinator, INotifyPropertyChanged
    {
        /// <summary>
        /// A text message paired with the LeaderItemsApplicable flag.
        /// </summary>
        string CascadeDisabledErrorMessage { get; }

        bool LeaderItemsApplicable { get; }
        IEnumerable<IIoParameterModel> CascadeLeaderControlIOContentModels { get; }

        IEnumerable<IIoParameterModel> CascadeAssistControlIOContentModels { get; }

        IEnumerable<IParameterModel> CascadeAssistWakeAndSleepContentModels { get; }

        IEnumerable<IParameterModel> CascadeMonitoringContentModels { get;  }
    }
}
