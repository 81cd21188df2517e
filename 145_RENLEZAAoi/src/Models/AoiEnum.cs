/*
 * Pairs a display name with the numeric value passed to the FenveZa enum base, so two instances
 * are equal only when both name and value match.
 */
using System;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace RENLEZA.Aoi.Models
{
    internal sealed class AoiEnum : FenveZa.Parameters.Values.Enum, IEnum, IEquatable<IEnum>, IEquatable<AoiEnum>
    {
        public AoiEnum(string name, long value) : base(value) => Name = name;

        public string Name { get; }

        public bool Equals(AoiEnum other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // Name comparison is ordinal and case-sensitive, and two null names count as equal.
            return string.Equals(Name, other.Name) && Value == other.Value;
        }

        public override bool Equals(object obj) => ReferenceEquals(this, obj) || obj is AoiEnum other && Equals(other);

        /// <summary>
        /// Equal name and value always give equal hashes, which keeps dictionary lookups consistent
        /// with Equals.
        /// </summary>
        public override int GetHashCode() => ((Name != null ? Name.GetHashCode() : 0) * 397) ^ Value.GetHashCode();
    }
}
