namespace RENLEZA.Aoi.Coordinators.ApplySetup {
    using System.ComponentModel;
    using RENLEZA.Aoi.Models;

    /// <summary>
    /// Interface for Apply Setup coordinator.
    /// </summary>
    public interface IApplySetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the flow collection.
        /// </summary>
        FlowCollection FlowItems { get; }
    }
}
