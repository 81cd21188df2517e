/*
 * Coordinator for motor setup that exposes control-configuration, nameplate and thermal-protection
 * IO parameter models, a settable long answer on whether thermal protection is required, and a
 * bool flag reporting whether that configuration applies.
 */
using RENLEZA.Aoi.Coordinators;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using System.Collections.Generic;
using System.ComponentModel;

namespace RENLEZA.Aoi.Coordinators.Motor.F600
{
    public interface IMotorSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> ControlConfigurationModels { get; }

        long IsThermalProtectionRequired { get; set; }

        bool ThermalProtectionConfigurationApplicable { get; }

        IEnumerable<IIoParameterModel> ThermalProtectionIoModels { get; }

        IEnumerable<IParameterModel> NameplateModels { get; }
    }
}
