using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.GuidedSetup.Shared.Models.Io;

    /// <summary>
    /// No Flow Setup coordinator.
    /// </summary>
    public interface INoFlowSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating whether is flow switch fitted long.
        /// </summary>
        long IsFlowSwitchFitted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is software detection of no flow required.
        /// </summary>
        long IsSoftwareDetectionOfNoFlowRequired { get; set; }

        /// <summary>
        /// Gets the flow switch I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> FlowSwitchIoModels { get; }

        /// <summary>
        /// Gets the flow switch models.
        /// </summary>
        IEnumerable<IParameterModel> FlowSwitchModels { get; }

        /// <summary>
        /// Gets the software detection models.
        /// </summary>
        IEnumerable<IParameterModel> SoftwareDetectionModels { get; }

        /// <summary>
        /// Gets the setup error message.
        /// </summary>
        string SetupErrorMessage { get; }

        /// <summary>
        /// Gets a value indicating whether software detection setup is required.
        /// </summary>
        bool SoftwareDetectionSetupRequired { get; }
    }
}
