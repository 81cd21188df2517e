/*
 * Holds a four-part firmware version as byte fields, built from separate bytes, a packed decimal
 * integer, a byte array or free-form text, and ordered field by field from Major to Revision.
 * Equals and the ordering operators route through CompareTo(FirmwareVersion), while == and !=
 * compare the four fields directly. ToString prints each part with at least two digits after a
 * leading V.
 */
using System;
using System.Text.RegularExpressions;

namespace FenveZa.Common.Utils
{
    public class FirmwareVersion : IComparable, IComparable<FirmwareVersion>
    {
        public byte Major { get; set; }
        public byte Minor { get; set; }
        public byte Build { get; set; }
        public byte Revision { get; set; }

        public FirmwareVersion()
        {}

        public FirmwareVersion(byte major, byte minor, byte build = 0, byte revision = 0)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>
        /// Left-pads the decimal digits to eight and takes two digits per field, so 1020304 becomes
        /// "01020304" and gives Major 1, Minor 2, Build 3, Revision 4.
        /// </summary>
        public FirmwareVersion(int version)
        {
            string versionString = version.ToString();
            while (versionString.Length < 8)
            {
                versionString = "0" + versionString;
            }

            Major = Convert.ToByte(versionString.Substring(0, 2));
            Minor = Convert.ToByte(versionString.Substring(2, 2));
            Build = Convert.ToByte(versionString.Substring(4, 2));
            Revision = Convert.ToByte(versionString.Substring(6, 2));
        }

        /// <summary>
        /// Fields with no matching entry stay zero and entries past the fourth are ignored, so an
        /// empty array gives 0.0.0.0.
        /// </summary>
        public FirmwareVersion(byte[] version)
        {
            if (version.Length > 0)
                Major = version[0];
            if (version.Length > 1)
                Minor = version[1];
            if (version.Length > 2)
                Build = version[2];
            if (version.Length > 3)
                Revision = version[3];
        }

        /// <summary>
        /// For "v1,,2..3" the text becomes "1,,2..3", then "1.2..3", then "1.2.3", giving Major 1,
        /// Minor 2, Build 3 and Revision 0.
        /// </summary>
        public FirmwareVersion(string version)
        {
            // remove invalid chars
            version = Regex.Replace(version, @"[^0-9.,]", "");
            // replace lists with single .
            version = Regex.Replace(version, @",+", ".");
            // replace series of . with a single .
            version = Regex.Replace(version, @"\.{2,}", ".");
            // split up into an array
            string[] versions = version.Split('.');
            // parse the strings into bytes
            if (versions.Length > 0)
                Major = Parse(versions[0]);
            if (versions.Length > 1)
                Minor = Parse(versions[1]);
            if (versions.Length > 2)
                Build = Parse(versions[2]);
            if (versions.Length > 3)
                Revision = Parse(versions[3]);
        }

        public override string ToString()
        {
            return String.Format("V{0:D2}.{1:D2}.{2:D2}.{3:D2}", Major, Minor, Build, Revision);
        }

        /// <summary>
        /// Empty or out-of-range pieces such as "" or "300" become 0 instead of throwing.
        /// </summary>
        private static byte Parse(string version)
        {
            byte result;
            return byte.TryParse(version, out result) ? result : (byte)0;
        }

        public int CompareTo(string version)
        {
            return CompareTo(new FirmwareVersion(version));
        }

        /// <summary>
        /// Any object that is not a FirmwareVersion becomes null through the as cast, so this
        /// instance compares greater and the result is 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            var version = obj as FirmwareVersion;
            return CompareTo(version);
        }

        /// <summary>
        /// Null sorts below every instance, and the first field that differs, in order of
        /// significance, decides the result.
        /// </summary>
        public int CompareTo(FirmwareVersion other)
        {
            if (other == null) return 1;
            if (ReferenceEquals(this, other)) return 0;

            if (Major != other.Major) return Major.CompareTo(other.Major);
            if (Minor != other.Minor) return Minor.CompareTo(other.Minor);
            if (Build != other.Build) return Build.CompareTo(other.Build);
            return Revision.CompareTo(other.Revision);
        }

        /// <summary>
        /// All four ordering operators call CompareTo on the left operand, so a null right operand
        /// counts as smaller.
        /// </summary>
        public static bool operator >(FirmwareVersion first, FirmwareVersion second)
        {
            return first.CompareTo(second) > 0;
        }

        public static bool operator <(FirmwareVersion first, FirmwareVersion second)
        {
            return first.CompareTo(second) < 0;
        }

        public static bool operator >=(FirmwareVersion first, FirmwareVersion second)
        {
            return first.CompareTo(second) >= 0;
        }

        public static bool operator <=(FirmwareVersion first, FirmwareVersion second)
        {
            return first.CompareTo(second) <= 0;
        }

        /// <summary>
        /// Null or any other type makes CompareTo return 1, so Equals returns false for them.
        /// </summary>
        public override bool Equals(object obj)
        {
            return CompareTo(obj as FirmwareVersion) == 0;
        }

        /// <summary>
        /// Mixes the same four fields that equality compares, so equal versions give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + Major.GetHashCode();
                hash = hash * 23 + Minor.GetHashCode();
                hash = hash * 23 + Build.GetHashCode();
                hash = hash * 23 + Revision.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two nulls are equal, and exactly one null is unequal; otherwise all four fields must
        /// match.
        /// </summary>
        public static bool operator ==(FirmwareVersion a, FirmwareVersion b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            if (a.Major != b.Major
                || a.Minor != b.Minor
                || a.Build != b.Build
                || a.Revision != b.Revision)
                return false;
            else return true;
        }

        public static bool operator !=(FirmwareVersion a, FirmwareVersion b)
        {
            return !(a == b);
        }
    }
}
