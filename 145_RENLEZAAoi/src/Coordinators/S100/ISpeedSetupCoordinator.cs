namespace RENLEZA.Aoi.Coordinators.S100 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Speed Setup coordinator.
    /// </summary>
    public interface ISpeedSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Acceleration Rate models.
        /// </summary>
        IEnumerable<IParameterModel> AccelerationRateModels { get; }

        /// <summary>
        /// Gets a value indicating whether Speed Limit Configuration is applicable.
        /// </summary>
        bool SpeedLimitConfigurationApplicable { get; }

        /// <summary>
        /// Gets the Speed Limit models.
        /// </summary>
        IEnumerable<IParameterModel> SpeedLimitModels { get; }
    }
}
