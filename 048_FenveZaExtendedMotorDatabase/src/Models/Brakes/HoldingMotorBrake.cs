using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using System;
using FenveZa.Mechanical.Brakes;

 namespace FenveZa.ExtendedMotorDatabase.Models.Brakes
{
/// <summary>
/// A holding motor brake.
/// </summary>
/// <seealso cref="DatabaseEntry" />
/// <seealso cref="IHoldingMotorBrake" />
/// <seealso cref="System.IComparable&lt;IHoldingMotorBrake&gt;" />
public class HoldingMotorBrake : DatabaseEntry, IHoldingMotorBrake, IComparable<IHoldingMotorBrake>
{
    /// <summary>
    /// Gets the entry type.
    /// </summary>
    /// <value>
    /// The entry type.
    /// </value>
    public override DatabaseEntryType Type
    {
        get { return DatabaseEntryType.HoldingBrake; }
    }

    /// <summary>
    /// Gets ther type of brake.   "CTLWO", "TFB", "KEB", ...
    /// </summary>
    /// <value>
    /// The type of the brake.
    /// </value>
    public string BrakeType { get; }

    /// <summary>
    /// Gets the brake enabling type.
    /// </summary>
    /// <value>
    /// The brake enabling.
    /// </value>
    public string Enable { get; }

    /// <summary>
    /// Gets the brake delay.
    /// </summary>
    /// <value>
    /// The brake delay.
    /// </value>
    public decimal BrakeDelay { get; }

    /// <summary>
    /// Gets the post brake release delay.
    /// </summary>
    /// <value>
    /// The post brake release delay.
    /// </value>
    public decimal PostBrakeReleaseDelay { get; }

    /// <summary>
    /// Gets the brake apply delay.
    /// </summary>
    /// <value>
    /// The brake apply delay.
    /// </value>
    public decimal BrakeApplyDelay { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="HoldingMotorBrake"/> class.
    /// </summary>
    /// <param name="builder">The builder.</param>
    internal HoldingMotorBrake(IDatabaseEntryBuilder builder) : base(builder)
    {
    }

    /// <summary>
    /// Check whether DatabaseEntry has same parameter set.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <returns>
    ///   <c>true</c> if parameters are same otherwise returns <c>false</c>
    /// </returns>
    public override bool ParametersEqual(object obj)
    {
        // ReSharper disable once SuspiciousTypeConversion.Global
        IHoldingMotorBrake other = obj as IHoldingMotorBrake;
        // A null or an object of another type is never parameter-equal, so the casts below need no
        // further checks.
        if (other == null)
        {
            return false;
        }
        // Text fields compare case-insensitively so "KEB" and "keb" match, while the three delays
        // must match exactly as decimals.
        return string.Equals(BrakeType, other.BrakeType, StringComparison.InvariantCultureIgnoreCase) &&
               string.Equals(Enable, other.Enable, StringComparison.InvariantCultureIgnoreCase) &&
               BrakeDelay == other.BrakeDelay &&
               PostBrakeReleaseDelay == other.PostBrakeReleaseDelay &&
               BrakeApplyDelay == other.BrakeApplyDelay;
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object" />.
    /// </returns>
    public override int GetHashCode()
    {
        // Starts from the base hash so entries differing in base fields still spread, then folds
        // each field with multiplier 397.
        int result = base.GetHashCode();
        // Hashing through the case-insensitive comparer keeps this consistent with
        // ParametersEqual, where "TFB" equals "tfb"; a plain GetHashCode would split them.
        result = unchecked((result * 397) ^ (BrakeType != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(BrakeType) : 0));
        result = unchecked((result * 397) ^ (Enable != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Enable) : 0));
        // Decimal hashing ignores trailing zeros, so 1.0 and 1.00, which compare equal, hash
        // alike.
        result = unchecked((result * 397) ^ (BrakeDelay.GetHashCode()));
        result = unchecked((result * 397) ^ (PostBrakeReleaseDelay.GetHashCode()));
        result = unchecked((result * 397) ^ (BrakeApplyDelay.GetHashCode()));
        return result;
    }

    /// <summary>
    /// Compares the current instance's database model to another instance's database model.
    /// </summary>
    /// <param name="other">A <see cref="IHoldingMotorBrake" /> to compare with this instance.</param>
    /// <returns>
    /// A value that indicates the relative order of the objects being compared. The return value has the following meanings:
    /// Value
    /// Meaning
    /// Less than zero
    /// This instance precedes <paramref name="other" /> in the sort order.
    /// Zero
    /// This instance occurs in the same position in the sort order as <paramref name="other" />.
    /// Greater than zero
    /// This instance follows <paramref name="other" /> in the sort order.
    /// </returns>
    public int CompareTo(IHoldingMotorBrake other)
    {
        // Orders by Model first and breaks ties by BrakeType, both ignoring case; the delays play
        // no part in ordering.
        int result = string.Compare(this.Model, other.Model, StringComparison.InvariantCultureIgnoreCase);
        if (result != 0)
        {
            return result;
        }
        result = string.Compare(this.BrakeType, other.BrakeType, StringComparison.InvariantCultureIgnoreCase);
        return result;
    }
}
}
