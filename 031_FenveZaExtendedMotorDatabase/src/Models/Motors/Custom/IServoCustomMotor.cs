/*
 * Extends the servo motor model, through ICustomMotor, with a settable nullable NoLoadLq value, a
 * property ILsRpmCustomMotor also declares.
 */
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    public interface IServoCustomMotor : ICustomMotor, IServoMotor
    {
        decimal? NoLoadLq { get; set; }
    }
}
