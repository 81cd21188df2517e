namespace RENLEZA.Aoi.Coordinators.S100 {
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Welcome Page Setup coordinator.
    /// </summary>
    public interface IWelcomePageSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets Reset command for main menue.
        /// </summary>
        ICommand ResetCommand { get; }
    }
}
