using System.ComponentModel.Composition;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// Indicates a special purpose for a specific device view model.
    /// 
    /// This lets us give special treatment to certain view models.
    /// </summary>

    public enum SpecialPurpose
    {
        /// <summary>
        /// No special purpose.
        /// </summary>
        None,

        /// <summary>
        /// Used for the "Custom" motor or encoder entry.
        /// </summary>
        Custom,

        /// <summary>No feedback device: the drive runs the motor sensorless.</summary>
        SensorlessControl
    }
}
