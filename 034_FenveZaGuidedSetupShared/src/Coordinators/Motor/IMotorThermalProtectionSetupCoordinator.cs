/*
 * Thermal protection coordinator contract: a settable long that says whether protection is
 * required, a read-only applicability flag, and the I/O parameter models used to configure it.
 */
using FenveZa.GuidedSetup.Shared.Models.Io;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Coordinators.Motor
{
    public interface IMotorThermalProtectionSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        long IsThermalProtectionRequired { get; set; }

        bool ThermalProtectionConfigurationApplicable { get; }

        IEnumerable<IIoParameterModel> ThermalProtectionIoModels { get; }
    }
}
