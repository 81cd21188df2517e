using System.ComponentModel.DataAnnotations;
namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// The source of speed feedback signals (from position feedback device)
    /// </summary>
    public enum FeedbackSource
    {
        /// <summary>
        /// Value of Pr C.016 when no position feedback devices is selected
        /// </summary>
        [Display(Name = "None")]
        None = -2,

        /// <summary>
        /// To be used when sensorless control is selected
        /// </summary>
        [Display(Name = "Sensorless")]
        Sensorless = -1,

        /// <summary>
        /// To be used then position feedback device Drive P1 is selected
        /// </summary>
        [Display(Name = "Drive P1")]
        DriveP1 = 0,

        /// <summary>
        /// To be used then position feedback device Drive P2 is selected
        /// </summary>
        [Display(Name = "Drive P2")]
        DriveP2 = 1,

        /// <summary>
        /// To be used then position feedback device Slot 1 P1 is selected
        /// </summary>
        [Display(Name = "Slot 1 P1")]
        Slot1P1 = 2,

        /// <summary>
        /// To be used then position feedback device Slot 1 P2 is selected
        /// </summary>
        [Display(Name = "Slot 1 P2")]
        Slot1P2 = 3,

        /// <summary>
        /// To be used then position feedback device Slot 2 P1 is selected
        /// </summary>
        [Display(Name = "Slot 2 P1")]
        Slot2P1 = 4,

        /// <summary>
        /// To be used then position feedback device Slot 2 P2 is selected
        /// </summary>
        [Display(Name = "Slot 2 P2")]
        Slot2P2 = 5,

        /// <summary>
        /// To be used then position feedback device Slot 3 P1 is selected
        /// </summary>
        [Display(Name = "Slot 3 P1")]
        Slot3P1 = 6,

        /// <summary>
        /// To be used then position feedback device Slot 3 P2 is selected
        /// </summary>
        [Display(Name = "Slot 3 P2")]
        Slot3P2 = 7
    }
}
