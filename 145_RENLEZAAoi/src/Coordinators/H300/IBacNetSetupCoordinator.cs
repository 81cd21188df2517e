namespace RENLEZA.Aoi.Coordinators.H300 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;

    /// <summary>
    /// BacNet Setup coordinator.
    /// </summary>
    public interface IBacNetSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets a value indicating whether the BacNet setup is applicable.
        /// </summary>
        bool BacNetSetupApplicable { get; }

        /// <summary>
        /// Gets the BacNet Communications Protocol models.
        /// </summary>
        IEnumerable<IParameterModel> BacNetCommunicationsProtocolModels { get; }

        /// <summary>
        /// Get or set a value indicating whether the BacNet User Parameter is required.
        /// </summary>
        long BacNetUserParameterSetupRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether the BacNet User Parameter setup is applicable.
        /// </summary>
        bool BacNetUserParameterSetupApplicable { get; }

        /// <summary>
        /// Gets the BacNet User Parameter models.
        /// </summary>
        IEnumerable<IParameterModel> BacNetUserParameterModels { get; } 
    }
}
