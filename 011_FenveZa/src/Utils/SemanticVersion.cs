using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace FenveZa.Utils
{
    /// <summary>
    /// Enables comparison, equivalence and ordering of versions.
    /// Uses semantic versioning for comparison: http://semver.org
    /// </summary>
    public class SemanticVersion : IComparable, IComparable<SemanticVersion>
    {
        /// <summary>The major version.</summary>
        public byte Major { get; }

        /// <summary>The minor version.</summary>
        public byte Minor { get; }

        /// <summary>The build version.</summary>
        public byte Build { get; }

        /// <summary>The revision version.</summary>
        public byte Revision { get; }

        /// <summary>Initializes a new instance of the <see cref="SemanticVersion"/> class.</summary>
        public SemanticVersion()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="SemanticVersion"/> class with a specified version, given as a set of bytes.</summary>
        /// <param name="major">The major version.</param>
        /// <param name="minor">The minor version.</param>
        /// <param name="build">The build version.</param>
        /// <param name="revision">The revision version.</param>
        public SemanticVersion(byte major, byte minor, byte build = 0, byte revision = 0)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>Initializes a new instance of the <see cref="SemanticVersion"/> class with a specified version from an array of bytes.</summary>
        /// <param name="version">The version, as an array of bytes.</param>
        public SemanticVersion(byte[] version)
        {
            // Missing trailing bytes leave their parts at 0, and bytes past the fourth are
            // ignored. The array must not be null.
            if (version.Length > 0)
            {
                Major = version[0];
            }

            if (version.Length > 1)
            {
                Minor = version[1];
            }

            if (version.Length > 2)
            {
                Build = version[2];
            }

            if (version.Length > 3)
            {
                Revision = version[3];
            }
        }

        /// <summary>Gets the version from an input string.</summary>
        /// <param name="version">The input string.</param>
        public SemanticVersion(string version)
        {
            // Keep only number, dots and commas
            version = Regex.Replace(version, @"[^0-9.,]", "");

            // Replace consecutive commas with a single dot.
            version = Regex.Replace(version, @",+", ".");

            // Replace consecutive dots with a single dot
            version = Regex.Replace(version, @"\.{2,}", ".");

            // After cleanup, "v1.2-beta,3" has become "1.2.3". An empty input still splits into
            // one empty part, which gives 0.0.0.0.
            var x = version.Split('.');
            if (x.Length > 0)
            {
                // A part that is empty or above 255 fails to parse and becomes 0. A leading dot
                // makes Major 0, so ".5" reads as 0.5.0.0.
                Major = Parse(x[0]);
            }

            if (x.Length > 1)
            {
                Minor = Parse(x[1]);
            }

            if (x.Length > 2)
            {
                Build = Parse(x[2]);
            }

            // Parts beyond the fourth are ignored.
            if (x.Length > 3)
            {
                Revision = Parse(x[3]);
            }
        }

        /// <summary>Initializes a new instance of the <see cref="SemanticVersion"/> class with a specified version in integer form.</summary>
        /// <param name="version">The version, in integer form.</param>
        public SemanticVersion(int version) : this(ParseVersionIntToString(version))
        {
        }

        /// <summary>Returns the SemanticVersion object as a validly formatted version string.</summary>
        /// <returns>Formatted version string.</returns>
        public override string ToString()
        {
            // D2 pads to at least two digits, so parts from 100 to 255 print with three. The
            // output can be read back by the string constructor.
            return string.Format("V{0:D2}.{1:D2}.{2:D2}.{3:D2}", Major, Minor, Build, Revision);
        }

        /// <summary>Parses an integer version to a string format.</summary>
        /// <param name="version">The version, in integer format.</param>
        /// <returns>The version, as a string in the semantic format.</returns>
        private static string ParseVersionIntToString(int version)
        {
            var i = version;

            var revision = i % 100;
            var build = (i / 100) % 100;
            var minor = (i / 10000) % 100;
            var major = (i / 1000000) % 100;

            // The leading V is removed again by the string constructor's cleanup, so only the four
            // numbers reach it.
            return string.Format("V{0:d2}.{1:d2}.{2:d2}.{3:d2}", major, minor, build, revision);
        }

        /// <summary>Performs a TryParse on a string input and returns 0 if it cannot.</summary>
        /// <param name="version">The input string.</param>
        /// <returns>The input string, as a byte.</returns>
        private static byte Parse(string version)
        {
            byte val;

            // Note: if TryParse fails, result is 0
            if (byte.TryParse(version, out val))
            {
                return val;
            }

            return 0;
        }

        /// <summary>Compares this instance to another version.</summary>
        /// <param name="version">The other version with which to compare this instance.</param>
        /// <returns>The result of the comparison.</returns>
        public int CompareTo(string version)
        {
            return this.CompareTo(new SemanticVersion(version));
        }

        /// <inheritdoc />
        public int CompareTo(object obj)
        {
            // Any object that is not a SemanticVersion becomes null here, so it compares as
            // smaller instead of throwing.
            return this.CompareTo(obj as SemanticVersion);
        }

        /// <inheritdoc />
        public int CompareTo(SemanticVersion other)
        {
            // sorts null before first
            if (other == null)
            {
                return 1;
            }

            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            // Parts are compared from most to least significant, and the first difference decides
            // the order.
            if (this.Major != other.Major)
            {
                return this.Major.CompareTo(other.Major);
            }

            if (this.Minor != other.Minor)
            {
                return this.Minor.CompareTo(other.Minor);
            }

            if (this.Build != other.Build)
            {
                return this.Build.CompareTo(other.Build);
            }

            // Version.Revision defaults to -1, SemanticVersion.Revision defaults to 0
            return this.Revision.CompareTo(other.Revision);
        }

        /// <summary>Defines the relational operation "Greater than" as applied to the SemanticVersion class.</summary>
        /// <param name="first">The first SemanticVersion.</param>
        /// <param name="second">The second SemanticVersion.</param>
        /// <returns><c>true</c> if the first is greater than the second.</returns>
        public static bool operator >(SemanticVersion first, SemanticVersion second)
        {
            // The left operand must not be null because the call is made on it. A null right
            // operand counts as smaller.
            return first.CompareTo(second) > 0;
        }

        /// <summary>Defines the relational operation "Less than" as applied to the SemanticVersion class.</summary>
        /// <param name="first">The first SemanticVersion.</param>
        /// <param name="second">The second SemanticVersion.</param>
        /// <returns><c>true</c> if the first is less than the second.</returns>
        public static bool operator <(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) < 0;
        }

        /// <summary>Defines the relational operation "Greater than or equal" as applied to the SemanticVersion class.</summary>
        /// <param name="first">The first SemanticVersion.</param>
        /// <param name="second">The second SemanticVersion.</param>
        /// <returns><c>true</c> if the first is greater than or equal to the second.</returns>
        public static bool operator >=(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) >= 0;
        }

        /// <summary>Defines the relational operation "Less than or equal" as applied to the SemanticVersion class.</summary>
        /// <param name="first">The first SemanticVersion.</param>
        /// <param name="second">The second SemanticVersion.</param>
        /// <returns><c>true</c> if the first is less than or equal to the second.</returns>
        public static bool operator <=(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) <= 0;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // This is true exactly when all four parts match, the same rule that == applies.
            // Because a null or foreign object compares as 1, the result is false for those.
            return this.CompareTo(obj as SemanticVersion) == 0;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // The hash uses the same four parts as Equals and ==, so equal versions always
                // hash the same.
                int hash = 17;

                hash = (hash * 23) + this.Major.GetHashCode();
                hash = (hash * 23) + this.Minor.GetHashCode();
                hash = (hash * 23) + this.Build.GetHashCode();
                hash = (hash * 23) + this.Revision.GetHashCode();

                return hash;
            }
        }

        /// <summary>Defines the operation "Equals" for the SemanticVersion class, equivalent to ==.</summary>
        /// <param name="a">The first SemanticVersion to compare.</param>
        /// <param name="b">The second SemanticVersion to compare.</param>
        /// <returns>true if the objects are equal.</returns>
        public static bool operator ==(SemanticVersion a, SemanticVersion b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if all version numbers are the same.
            if ((a.Major == b.Major)
                && (a.Minor == b.Minor)
                && (a.Build == b.Build)
                && (a.Revision == b.Revision))
            {
                return true;
            }

            return false;
        }

        /// <summary>Defines the operation "Not Equals" as applied to the SemanticVersion class.</summary>
        /// <param name="a">The first SemanticVersion to compare.</param>
        /// <param name="b">The second SemanticVersion to compare.</param>
        /// <returns>true if the objects are different.</returns>
        public static bool operator !=(SemanticVersion a, SemanticVersion b)
        {
            // Defined through == so the two operators can never disagree.
            return !(a == b);
        }
    }
}
