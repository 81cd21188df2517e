namespace RENLEZA.Aoi.Coordinators.HandOffAuto.F600 {
    using System.Collections.Generic;
    using System.ComponentModel;

    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;

    /// <summary>
    /// Hand / Off / Auto Setup coordinator.
    /// </summary>
    public interface IHandOffAutoSetupCoordinator : ICoordinator, INotifyPropertyChanged {
        /// <summary>
        /// Gets the Switching Selection models.
        /// </summary>
        IEnumerable<IParameterModel> SwitchingSelectionModels { get; }

        /// <summary>
        /// Gets a value indicating whether Hand and Auto terminal I/O setup is applicable.
        /// </summary>
        bool TerminalIoSetupApplicable { get; }

        /// <summary>
        /// Gets the Hand and Auto terminal I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> HandAndAutoTerminalIoModels { get; }
        
        /// <summary>
        /// Gets a value indicating whether Remote Control Interfaces setup is applicable.
        /// </summary>
        bool RemoteControlInterfacesSetupApplicable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Control Word Watchdog is required.
        /// </summary>
        long IsControlWordWatchdogRequired { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether Watchdog Control configuration setup is applicable.
        /// </summary>
        bool WatchdogControlSetupApplicable { get; }

        /// <summary>
        /// Gets the Remote Control models.
        /// </summary>
        IEnumerable<IParameterModel> RemoteControlModels { get; }

        /// <summary>
        /// Gets the Control Status Alarm models.
        /// </summary>
        IEnumerable<IParameterModel> ControlStatusAlarmModels { get; }

        /// <summary>
        /// Gets the Hand References models.
        /// </summary>
        IEnumerable<IParameterModel> HandReferencesModels { get; }

        /// <summary>
        /// Gets the Hand Mode Digital models.
        /// </summary>
        IEnumerable<IParameterModel> HandModeDigitalModels { get; }

        /// <summary>
        /// Gets the Hand Mode Analog Input I/O models.
        /// </summary>
        IEnumerable<IIoParameterModel> HandModeAnalogInputIoModels { get; }
        
        /// <summary>
        /// Gets the Hand Mode Analog Input Mode models.
        /// </summary>
        IEnumerable<IParameterModel> HandModeAnalogInputModeModels { get; }
        
        /// <summary>
        /// Gets the Hand Mode Timeout models.
        /// </summary>
        IEnumerable<IParameterModel> HandModeTimeoutModels { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Hand Mode Timeout is required.
        /// </summary>
        long HandModeSelectionAutomaticallyTimesOut { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether the Hand Mode Digital configuration is applicable.
        /// </summary>
        bool HandModeDigitalSetupApplicable { get; }
        
        /// <summary>
        /// Gets a value indicating whether the Hand Mode Analog configuration is applicable.
        /// </summary>
        bool HandModeAnalogSetupApplicable { get; }
        
        /// <summary>
        /// Gets a value indicating whether the Hand Mode Timeout is applicable.
        /// </summary>
        bool HandModeTimeoutSetupApplicable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether powerup in Auto is required.
        /// </summary>
        long IsPowerUpInAutoRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether Keypad configuration setup is applicable.
        /// </summary>
        bool KeypadSetupApplicable { get; }
    }
}
