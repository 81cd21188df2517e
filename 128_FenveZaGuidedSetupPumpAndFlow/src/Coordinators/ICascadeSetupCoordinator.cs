using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.GuidedSetup.Shared.Models.Io;

    /// <summary>
    /// Cascade Setup coordinator.
    /// </summary>
    public interface ICascadeSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets Number of Pumps in System Detection models.
        /// </summary>
        IEnumerable<IParameterModel> AssistControlModels { get; }
        
        /// <summary>
        /// Gets or sets a value indicating the Number of Pumps in System currently set.
        /// </summary>
        long NumberOfSoftStartersInThisSystem { get; set; }
        
        /// <summary>
        /// Gets a value indicating the maximum Number of Pumps in System than can be set.
        /// </summary>
        long MaximumNumberOfSoftStartersInThisSystem { get; }

        /// <summary>
        /// Gets the Assist Control i/o models.
        /// </summary>
        IEnumerable<IIoParameterModel> AssistControlIoModels { get; }

        /// <summary>
        /// Gets the pumps sequencing type models.
        /// </summary>
        IEnumerable<IParameterModel> SequencingModels { get; }

        /// <summary>
        /// Gets the Starts Per Hour models.
        /// </summary>
        IEnumerable<IParameterModel> StartsPerHourModels { get; }
    }
}
