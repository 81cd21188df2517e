namespace RENLEZA.Aoi.Coordinators.PumpingMode.H300 {
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    using RENLEZA.Aoi.DataModel.SelectionDataModel;
    using RENLEZA.Aoi.Enums.H300;

    /// <summary>
    /// Pumping Mode coordinator.
    /// </summary>
    public interface IPumpingModeCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the motor control type data models.
        /// </summary>
        ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; }

        /// <summary>
        /// Gets the pump control type data models.
        /// </summary>
        ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; } 
    }
}
