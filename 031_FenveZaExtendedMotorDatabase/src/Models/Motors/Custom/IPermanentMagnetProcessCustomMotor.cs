using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom permanent magnet process motor.
    /// </summary>
    public interface IPermanentMagnetProcessCustomMotor : ICustomMotor, IPermanentMagnetProcessMotor
    {
        /// <summary>
        /// Gets or sets the nominal current of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetProcessMotors.CurrentNominal_Sensorless)]
        new decimal? CurrentNominalSensorless { get; set; }

        /// <summary>
        /// Gets or sets the over-current percentage of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetProcessMotors.OverCurrentPercentage)]
        new decimal? OverCurrentPercentage { get; set; }

        /// <summary>
        /// Gets or sets the back EMF of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetProcessMotors.Ke)]
        new decimal? Ke { get; set; }

        /// <summary>
        /// Gets or sets the switching frequency of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetProcessMotors.SwitchingFrequency)]
        new decimal? SwitchingFrequency { get; set; }

        /// <summary>
        /// Gets or sets the voltage headroom of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetProcessMotors.VoltageHeadroom)]
        new decimal? VoltageHeadroom { get; set; }

        /// <summary>
        /// Gets or sets the motor thermal time constant of the motor.
        /// </summary>
        [UserModifiable, Browsable(false)]
        new decimal? MotorThermalTimeConstant1 { get; set; }
    }
}
