using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    /// <summary>
    /// Flow Compensation Setup coordinator.
    /// </summary>
    public interface IFlowCompensationCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets or sets a value indicating Is Flow Compensation Required.
        /// </summary>
        long IsFlowCompensationRequired { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether Flow Compensation Setup is applicable.
        /// </summary>
        bool FlowCompensationSetupApplicable { get; }

        /// <summary>
        /// Gets the Flow Compensation Diagram models.
        /// </summary>
        IEnumerable<IParameterModel> DiagramModels { get; }
        
        /// <summary>
        /// Gets the Number of Pumps model.
        /// </summary>
        IParameterModel NumberOfPumpsModel { get; }

        /// <summary>
        /// Gets a value indicating whether Flow Compensation Number Of Pumps Setup Is Applicable.
        /// </summary>
        bool NumberOfPumpsSetupApplicable { get; }
    }
}
