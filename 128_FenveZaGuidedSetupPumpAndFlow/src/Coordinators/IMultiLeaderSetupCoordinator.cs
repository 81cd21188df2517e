using FenveZa.GuidedSetup.Shared.Coordinators;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators {
    using System.Collections.Generic;
    using System.ComponentModel;


    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    /// <summary>
    /// Multi Leader Setup coordinator.
    /// </summary>
    public interface IMultiLeaderSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets Pump Node Id models.
        /// </summary>
        IEnumerable<IParameterModel> PumpNodeIdModels { get; }

        /// <summary>
        /// Gets the pumps sequencing type models.
        /// </summary>
        IEnumerable<IParameterModel> SequencingModels { get; }

        /// <summary>
        /// Gets Pump Communication Loss models.
        /// </summary>
        IEnumerable<IParameterModel> PumpCommunicationLossModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Is Ip Configuration Via Dhcp.
        /// </summary>
        long IsIpConfigurationViaDhcp { get; set; }
        
        /// <summary>
        /// Gets Ip Configuration models.
        /// </summary>
        IEnumerable<IParameterModel> IpConfigurationModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether Ip Configuration Setup Applicable.
        /// </summary>
        bool IsIpConfigurationApplicable { get; }
    }
}
