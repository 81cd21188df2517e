using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;

/// <summary>
/// Motor class for custom asynchronous motors
/// </summary>
public class CustomAsynchronousMotor : AsynchronousMotor, IAsynchronousCustomMotor
{
    /// <summary>
    /// Constructs a new instance of the <see cref="CustomAsynchronousMotor"/> class.
    /// </summary>
    /// <param name="builder"><inheritdoc /></param>
    internal CustomAsynchronousMotor(IDatabaseEntryBuilder builder) : base(builder)
    {
    }

    /// <inheritdoc />
    public override int CompareTo(IMotor? other)
    {
        // When the base ordering ties, a non-custom motor, or a custom motor of another kind,
        // sorts after this one.
        var result = base.CompareTo(other);
        if (result != 0)
            return result;

        if (other is not ICustomMotor)
            return -1;

        return other is not IAsynchronousCustomMotor
                   ? -1
                   : result;
    }
}
