using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;

/// <summary>
/// Motor class for custom elevator motors
/// </summary>
public class CustomElevatorMotor : ElevatorMotor, IElevatorCustomMotor
{
    /// <summary>
    /// Constructs a new instance of the <see cref="CustomElevatorMotor"/> class.
    /// </summary>
    /// <param name="builder"><inheritdoc /></param>
    internal CustomElevatorMotor(IDatabaseEntryBuilder builder) : base(builder)
    {
    }

    /// <inheritdoc />
    public override int CompareTo(IMotor? other)
    {
        // When the base ordering ties, a non-custom motor sorts after this one. The only other
        // custom kind that ties here is a custom NA elevator motor, whose own comparison puts it
        // ahead of this one, so it sorts ahead and the ordering is symmetric.
        var result = base.CompareTo(other);
        if (result != 0)
            return result;

        if (other is not ICustomMotor)
            return -1;

        return other is not IElevatorCustomMotor
                   ? 1
                   : result;
    }
}
