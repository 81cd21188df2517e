using FenveZa.ExtendedMotorDatabase.Calculators;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;

/// <summary>
/// Motor class for custom permanent magnet servo motors
/// </summary>
public class CustomPermanentMagnetServoMotor : PermanentMagnetServoMotor, IPermanentMagnetServoCustomMotor
{
    /// <summary>
    /// Constructs a new instance of the <see cref="CustomPermanentMagnetServoMotor"/> class.
    /// </summary>
    /// <param name="builder"><inheritdoc /></param>
    internal CustomPermanentMagnetServoMotor(IDatabaseEntryBuilder builder) : base(builder)
    {
        // Default to Per-Phase for custom motors
        IsPhaseToPhase = false;
    }

    /// <inheritdoc />
    public override int CompareTo(IMotor? other)
    {
        // When the base ordering ties, a non-custom motor, or a custom motor that is not a
        // permanent magnet servo motor, sorts after this one; only an equal custom servo motor
        // gives 0.
        var result = base.CompareTo(other);
        if (result != 0)
            return result;

        if (other is not ICustomMotor)
            return -1;

        return other is not IPermanentMagnetServoCustomMotor
                   ? -1
                   : result;
    }
}
