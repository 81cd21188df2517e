namespace RENLEZA.Aoi.Coordinators.Motor {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Motor Setup coordinator.
    /// </summary>
    public interface IMotorSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Control Configuration models.
        /// </summary>
        IEnumerable<IParameterModel> ControlConfigurationModels { get; }

        /// <summary>
        /// Gets the Nameplate models.
        /// </summary>
        IEnumerable<IParameterModel> NameplateModels { get; }
    }
}
