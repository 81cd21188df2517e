using FenveZa.ExtendedMotorDatabase.Calculators;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom;

/// <summary>
/// Motor class for custom Hybrid-centric process motors
/// </summary>
public class CustomHybridProcessMotor : HybridProcessMotor, IHybridProcessCustomMotor
{
    /// <summary>
    /// Constructs a new instance of the <see cref="CustomHybridProcessMotor"/> class.
    /// </summary>
    /// <param name="builder"><inheritdoc /></param>
    internal CustomHybridProcessMotor(IDatabaseEntryBuilder builder) : base(builder)
    {
    }

    /// <inheritdoc />
    public override int CompareTo(IMotor? other)
    {
        // When the base ordering ties, a non-custom motor, or a custom motor that is not a hybrid
        // process motor, sorts after this one; a match keeps the result of 0.
        var result = base.CompareTo(other);
        if (result != 0)
            return result;

        if (other is not ICustomMotor)
            return -1;

        return other is not IHybridProcessCustomMotor
                   ? -1
                   : result;
    }
}
