namespace RENLEZA.Aoi.Coordinators.Motor {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;

    /// <summary>
    /// Motor Thermal Protection Setup coordinator.
    /// </summary>
    public interface IMotorThermalProtectionSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is thermal protection required.
        /// </summary>
        long IsThermalProtectionRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether thermal protection configuration is applicable.
        /// </summary>
        bool ThermalProtectionConfigurationApplicable { get; }

        /// <summary>
        /// Gets the thermal protection I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> ThermalProtectionIoModels { get; }
    }
}
