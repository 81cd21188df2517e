using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;

/// <summary>
/// Motor class for custom elevator North-America motors
/// </summary>
public class CustomElevatorNAMotor : ElevatorNAMotor, IElevatorNACustomMotor
{
    /// <summary>
    /// Constructs a new instance of the <see cref="CustomElevatorNAMotor"/> class.
    /// </summary>
    /// <param name="builder"><inheritdoc /></param>
    internal CustomElevatorNAMotor(IDatabaseEntryBuilder builder) : base(builder)
    {
    }

    /// <inheritdoc />
    public override int CompareTo(IMotor? other)
    {
        // When the base ordering ties, a non-custom motor, or a custom motor that is not an
        // elevator North-America one, sorts after this one.
        var result = base.CompareTo(other);
        if (result != 0)
            return result;

        if (other is not ICustomMotor)
            return -1;

        return other is not IElevatorNACustomMotor
                   ? -1
                   : result;
    }
}
