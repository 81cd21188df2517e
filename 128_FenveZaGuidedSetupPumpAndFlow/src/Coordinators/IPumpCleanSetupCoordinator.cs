using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.GuidedSetup.Shared.Models.Io;

    /// <summary>
    /// Pump Clean Setup coordinator.
    /// </summary>
    public interface IPumpCleanSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating whether the Pump Cleaning is enabled.
        /// </summary>
        long IsPumpCleaningRequired { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether the can pump run backwards question should be displayed.
        /// </summary>
        bool CanThePumpRunBackwardsQuestionApplicable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether can pump run backwards enabled is enabled.
        /// </summary>
        long CanThePumpRunBackwards { get; set; }

        /// <summary>
        /// Gets a value indicating whether the pump clean setup is applicable.
        /// </summary>
        bool PumpCleanSetupApplicable { get; }
        
        /// <summary>
        /// Gets the manual clean I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> ManualCleanIoModels { get; }

        /// <summary>
        /// Gets the auto cleaning mode models.
        /// </summary>
        IEnumerable<IParameterModel> AutoCleaningModeModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether cleaning configuration setup is applicable.
        /// </summary>
        bool CleaningConfigurationSetupApplicable { get; }

        /// <summary>
        /// Gets the pump cleaning configuration models.
        /// </summary>
        IEnumerable<IParameterModel> PumpCleaningConfigurationModels { get; }
        
        /// <summary>
        /// Gets the cleaning phase one models.
        /// </summary>
        IEnumerable<IParameterModel> CleaningPhaseOneModels { get; }
        
        /// <summary>
        /// Gets the cleaning phase two models.
        /// </summary>
        IEnumerable<IParameterModel> CleaningPhaseTwoModels { get; }
        
        /// <summary>
        /// Gets the cleaning phase three models.
        /// </summary>
        IEnumerable<IParameterModel> CleaningPhaseThreeModels { get; }
        
        /// <summary>
        /// Gets the PumpClean Monitoring models.
        /// </summary>
        IEnumerable<IParameterModel> MonitoringModels { get; }
    }
}
