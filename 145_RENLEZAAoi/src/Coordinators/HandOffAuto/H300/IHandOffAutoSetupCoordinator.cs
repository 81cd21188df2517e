namespace RENLEZA.Aoi.Coordinators.HandOffAuto.H300 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Enums.H300;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Hand Off Auto Setup coordinator.
    /// </summary>
    public interface IHandOffAutoSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the auto reference selection key value pairs.
        /// </summary>
        IEnumerable<NullableKeyValuePair<long, string>> AutoReferenceSelectionKeyValuePairs { get; }

        /// <summary>
        /// Gets or sets the selected auto reference.
        /// </summary>
        AutoModeReferenceType SelectedAutoReference { get; set; }

        /// <summary>
        /// Gets a value indicating whether [analog input setup required].
        /// </summary>
        bool AnalogInputSetupRequired { get; }

        /// <summary>
        /// Gets a value indicating whether [fixed reference setup required].
        /// </summary>
        bool FixedReferenceSetupRequired { get; }

        /// <summary>
        /// Gets the analog input models.
        /// </summary>
        IEnumerable<IParameterModel> AnalogInputSetupModels { get; }

        /// <summary>
        /// Gets the fixed reference models.
        /// </summary>
        IEnumerable<IParameterModel> FixedReferenceSetupModels { get; }

        /// <summary>
        /// Gets the acceleration and deceleration setup models.
        /// </summary>
        IEnumerable<IParameterModel> AccelerationAndDecelerationSetupModels { get; }
    }
}
