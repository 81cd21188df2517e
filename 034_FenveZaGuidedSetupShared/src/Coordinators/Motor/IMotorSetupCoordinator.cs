/*
 * Motor setup coordinator contract exposing two sequences of parameter models, one for control
 * configuration and one for nameplate values, with property change notification.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Coordinators.Motor
{
    public interface IMotorSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> ControlConfigurationModels { get; }

        IEnumerable<IParameterModel> NameplateModels { get; }
    }
}
