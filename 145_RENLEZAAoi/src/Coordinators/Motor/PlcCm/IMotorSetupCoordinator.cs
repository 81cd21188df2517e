namespace RENLEZA.Aoi.Coordinators.Motor.PlcCm
{
    using System.ComponentModel;

    using RENLEZA.Aoi.ViewModels.Motor;

    /// <summary>
    /// Motor Setup coordinator.
    /// </summary>
    public interface IMotorSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the motor induction setup view model.
        /// </summary>
        IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel { get; }

        /// <summary>
        /// Gets the motor servo setup view model.
        /// </summary>
        IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel { get; }
    }
}
