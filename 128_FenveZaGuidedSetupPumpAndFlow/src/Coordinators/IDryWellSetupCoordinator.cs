using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    /// <summary>
    /// Dry Well Setup coordinator.
    /// </summary>
    public interface IDryWellSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the setup error message.
        /// </summary>
        string SetupErrorMessage { get; }

        /// <summary>
        /// Gets or sets a value indicating whether is dry well detection required.
        /// </summary>
        long IsDryWellDetectionRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether dry well setup is applicable.
        /// </summary>
        bool DryWellConfigurationApplicable { get; }

        /// <summary>
        /// Gets Dry Well Configuration models.
        /// </summary>
        IEnumerable<IParameterModel> DryWellModels { get; }
    }
}
