/*
 * Extends IMotor with settable nullable decimal drive values such as sensorless nominal current,
 * over-current percentage and inertia; ILsRpmCustomMotor builds its custom variant on this
 * contract.
 */
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    public interface ILsRpmMotor : IMotor
    {
        /// <summary>
        /// Each property here is nullable, so any of them can hold no value.
        /// </summary>
        decimal? CurrentNominal_Sensorless { get; set; }

        decimal? OverCurrentPercentage { get; set; }

        decimal? Ke { get; set; }

        decimal? SwitchingFreqency { get; set; }

        decimal? VoltageHeadroom { get; set; }

        decimal? MotorThermalTimeConstant1 { get; set; }

        decimal? Inertia { get; set; }
    }
}
