using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom motor.
    /// </summary>
    public interface ICustomMotor : IMotor
    {
        /// <summary>
        /// Gets or sets the voltage of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Voltage)]
        new int? Voltage { get; set; }

        /// <summary>
        /// Gets or sets the nominal current of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.CurrentNominal)]
        new decimal? CurrentNominal { get; set; }

        /// <summary>
        /// Gets or sets the number of poles of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Poles)]
        new int? Poles { get; set; }

        /// <summary>
        /// Gets or sets the number of pole pairs of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.PolePairs)]
        new int? PolePairs { get; set; }

        /// <summary>
        /// Gets or sets the frame size of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.FrameSize)]
        new int? FrameSize { get; set; }

        /// <summary>
        /// Gets or sets the speed of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Speed)]
        new decimal? Speed { get; set; }

        /// <summary>
        /// Gets or sets the power of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Power)]
        new decimal? Power { get; set; }

        /// <summary>
        /// Gets or sets the compact model series for the motor
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Series)]
        new string Series { get; set; }

        /// <summary>
        /// Gets or sets the length of the motor
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.Length)]
        new string Length { get; set; }
    }
}
