using System.ComponentModel.DataAnnotations;

namespace FenveZa.Setup.Controls.MotorAndFeedback
{
    /// <summary>
    /// Enum to represent limit switch stop modes.
    /// </summary>
    public enum LimitSwitchStopModes
    {
        /// <summary>
        /// Instantaneous system stop
        /// </summary>
        [Display(Name = "Instantaneous")]
        Instantaneous = 0,

        /// <summary>
        /// Quick stop ramp time
        /// </summary>
        [Display(Name = "Configured Stop Mode")]
        StopRamp = 1
    }
}
