namespace RENLEZA.Aoi.Coordinators.H300 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;

    /// <summary>
    /// Fire Mode Setup coordinator.
    /// </summary>
    public interface IFireModeCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating whether the Fire Mode is required.
        /// </summary>
        long FireModeRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether the Fire Mode setup is applicable.
        /// </summary>
        bool FireModeSetupApplicable { get; }

        /// <summary>
        /// Gets the Fire Mode models.
        /// </summary>
        IEnumerable<IParameterModel> FireModeModels { get; }

        /// <summary>
        /// Gets the Fire Mode i/o models.
        /// </summary>
        IEnumerable<IIoParameterModel> FireModeIoModels { get; }
    }
}
