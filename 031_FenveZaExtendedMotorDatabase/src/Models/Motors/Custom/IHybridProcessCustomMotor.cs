using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom hybrid process motor.
    /// </summary>
    public interface IHybridProcessCustomMotor : ICustomMotor, IHybridProcessMotor
    {
        /// <summary>
        /// Gets or sets the nominal current of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.HybridProcessMotors.CurrentNominal_Sensorless)]
        new decimal? CurrentNominalSensorless { get; set; }

        /// <summary>
        /// Gets or sets the over-current percentage of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.HybridProcessMotors.OverCurrentPercentage)]
        new decimal? OverCurrentPercentage { get; set; }

        /// <summary>
        /// Gets or sets the back EMF of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.HybridProcessMotors.Ke)]
        new decimal? Ke { get; set; }
    }
}
