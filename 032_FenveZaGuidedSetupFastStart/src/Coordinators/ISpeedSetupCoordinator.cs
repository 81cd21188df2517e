/*
 * Declares what the speed setup page's coordinator supplies: acceleration and speed limit
 * parameter models, plus a flag, announced through INotifyPropertyChanged, saying whether speed
 * limits apply.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public interface ISpeedSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> AccelerationRateModels { get; }
        
        bool SpeedLimitConfigurationApplicable { get; }

        IEnumerable<IParameterModel> SpeedLimitModels { get; }
    }
}
