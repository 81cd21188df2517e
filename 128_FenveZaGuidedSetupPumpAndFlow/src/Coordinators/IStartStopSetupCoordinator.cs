using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.GuidedSetup.Shared.Models.Io;

    /// <summary>
    /// Start Stop Setup coordinator.
    /// </summary>
    public interface IStartStopSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Start and Stop Wake and Sleep models.
        /// </summary>
        IEnumerable<IParameterModel> WakeAndSleepModels { get; }
        
        /// <summary>
        /// Gets or sets a value indicating whether is assist sleep threshold required enabled is enabled.
        /// </summary>
        long IsAssistSleepThresholdRequired { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether assist sleep setup is applicable.
        /// </summary>
        bool AssistSleepThresholdSetupApplicable { get; }
        
        /// <summary>
        /// Gets a value indicating whether assist sleep threshold question is applicable.
        /// </summary>
        bool AssistSleepThresholdQuestionApplicable { get; }
        
        /// <summary>
        /// Gets the pipe filling models.
        /// </summary>
        IEnumerable<IParameterModel> PipeFillingModels { get; }

        /// <summary>
        /// Gets a value indicating whether pipe filling io setup is applicable.
        /// </summary>
        bool PipeFillingIoSetupApplicable { get; }

        /// <summary>
        /// Gets the pipe filling io models.
        /// </summary>
        IEnumerable<IIoParameterModel> PipeFillingIoModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the level switch fitted enabled is enabled.
        /// </summary>
        long AreLevelSwitchesRequired { get; set; }
        
        /// <summary>
        /// Gets the level switches models.
        /// </summary>
        IEnumerable<IParameterModel> LevelSwitchesModels { get; }
        
        /// <summary>
        /// Gets the level switches I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> LevelSwitchesIoModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether level switch configuration is applicable.
        /// </summary>
        bool LevelSwitchesConfigurationApplicable { get; }

        /// <summary>
        /// Gets the over cycle models.
        /// </summary>
        IEnumerable<IParameterModel> OverCycleModels { get; }
        
        /// <summary>
        /// Gets the assist sleep threshold models.
        /// </summary>
        IEnumerable<IParameterModel> AssistSleepThresholdModels { get; }
    }
}
