using System;
using System.Security;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Version object that is compatible with the .Net Runtimes [Serializable] tag
    /// and can be converted to and from System.Version.
    /// </summary>
    [Serializable]
    public class SerializableVersion : ICloneable, IComparable
    {
        /// <summary>
        /// Build and revision hold -1 when absent, while major and minor are always present. Every
        /// comparison, print and conversion below relies on -1 as that marker.
        /// </summary>
        private int _build;
        private int _major;
        private int _minor;
        private int _revision;

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public SerializableVersion()
        {
            _major = 0;
            _minor = 0;
            _build = -1;
            _revision = -1;
        }

        /// <summary>
        /// Version class from a sring
        /// </summary>
        /// <param name="version"></param>
        public SerializableVersion(string version)
        {
            // These defaults are overwritten by the copy below; Parse throws on null or malformed
            // text before any field is copied.
            _build = -1;
            _revision = -1;
            SerializableVersion parsed = Parse(version);
            this._major = parsed._major;
            this._minor = parsed._minor;
            this._build = parsed._build;
            this._revision = parsed._revision;
        }

        /// <summary>
        /// Version class with major and minor defindes
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        public SerializableVersion(int major, int minor)
        {
            // Build and revision stay -1, so this version prints and converts with two fields.
            _build = -1;
            _revision = -1;
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }
            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }
            this._major = major;
            this._minor = minor;
        }

        /// <summary>
        /// Version constructor with major, minor, build
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="build"></param>
        public SerializableVersion(int major, int minor, int build)
        {
            // Revision stays -1, so this version prints and converts with three fields.
            _build = -1;
            _revision = -1;
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }
            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }
            if (build < 0)
            {
                throw new ArgumentOutOfRangeException("build", "ArgumentOutOfRange_Version");
            }
            this._major = major;
            this._minor = minor;
            this._build = build;
        }

        /// <summary>
        /// Serializable version constructor with major, minor, build and revision
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="build"></param>
        /// <param name="revision"></param>
        public SerializableVersion(int major, int minor, int build, int revision)
        {
            _build = -1;
            _revision = -1;
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major", "ArgumentOutOfRange_Version");
            }
            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", "ArgumentOutOfRange_Version");
            }
            if (build < 0)
            {
                throw new ArgumentOutOfRangeException("build", "ArgumentOutOfRange_Version");
            }
            if (revision < 0)
            {
                throw new ArgumentOutOfRangeException("revision", "ArgumentOutOfRange_Version");
            }
            _major = major;
            _minor = minor;
            _build = build;
            _revision = revision;
        }

        /// <summary>
        /// Property to get and set build
        /// </summary>
        public int Build
        {
            get { return _build; }
            // Setters store any value without the range checks the constructors apply.
            set { _build = value; }
        }

        /// <summary>
        /// Property to get and set major
        /// </summary>
        public int Major
        {
            get { return _major; }
            set { _major = value; }
        }

        /// <summary>
        /// Property to get Major revision
        /// </summary>
        public short MajorRevision
        {
            // High 16 bits of the revision, shifted arithmetically: revision 0x00030004 gives 3,
            // and an absent revision (-1) gives -1.
            get { return (short)(_revision >> 0x10); }
        }

        /// <summary>
        /// Proprty to get and set minor
        /// </summary>
        public int Minor
        {
            get { return _minor; }
            set { _minor = value; }
        }

        /// <summary>
        /// Property to get minor revision
        /// </summary>
        public short MinorRevision
        {
            // Low 16 bits of the revision: 0x00030004 gives 4, and -1 gives 0xFFFF, which the cast
            // turns into -1.
            get { return (short)(_revision & 0xffff); }
        }

        /// <summary>
        /// Property to set and get revision
        /// </summary>
        public int Revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        /// <summary>
        /// Parse the component of a serializable version
        /// Will throw exception if not a positive integer
        /// </summary>
        /// <param name="component"></param>
        /// <param name="componentName"></param>
        /// <returns></returns>
        private static int ParseComponent(string component, string componentName)
        {
            int result;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 7" and
            // "+7" pass, while "-1" parses and is then rejected below. Non-numeric text and values
            // past int range both end in FormatException.
            if (!int.TryParse(component, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw new FormatException();
            }
            if (result < 0)
            {
                throw new ArgumentOutOfRangeException(componentName, "ArgumentOutOfRange_Version");
            }
            return result;
        }

        /// <summary>
        /// Parse int version string
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static SerializableVersion ParseVersion(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            // Empty pieces are kept, so "1..2" fails in ParseComponent with FormatException rather
            // than being skipped. Fewer than two or more than four pieces throw ArgumentException.
            string[] parsedVersion = version.Split(new char[] { '.' });
            int length = parsedVersion.Length;
            if ((length < 2) || (length > 4))
            {
                throw new ArgumentException("Arg_VersionString");
            }
            // Errors in major or minor are both reported under the name "version".
            int major = ParseComponent(parsedVersion[0], "version");
            int minor = ParseComponent(parsedVersion[1], "version");
            // Length now counts the optional pieces: 3 pieces leave 1 (build only), 4 leave 2
            // (build, then revision).
            length -= 2;
            if (length > 0)
            {
                int build = ParseComponent(parsedVersion[2], "build");
                length--;
                if (length > 0)
                {
                    int revision = ParseComponent(parsedVersion[3], "revision");
                    return new SerializableVersion(major, minor, build, revision);
                }
                return new SerializableVersion(major, minor, build);
            }
            return new SerializableVersion(major, minor);
        }
        /// <summary>
        /// Make a copy of this serializable version
        /// </summary>
        /// <returns>copy</returns>
        public object Clone()
        {
            // The object initializer runs after the parameterless constructor, so its defaults are
            // replaced and absent parts are copied as -1.
            return new SerializableVersion { _major = _major, _minor = _minor, _build = _build, _revision = _revision };
        }

        /// <summary>
        /// Compare this version to passed object
        /// </summary>
        /// <param name="version"></param>
        public int CompareTo(object version)
        {
            // A null argument sorts below every instance. The as cast ignores the implicit
            // conversion, so passing a System.Version throws ArgumentException.
            if (version == null)
            {
                return 1;
            }
            SerializableVersion other = version as SerializableVersion;
            if (other == null)
            {
                throw new ArgumentException("Arg_MustBeSerializableVersion");
            }
            return this.CompareTo(other);
        }

        /// <summary>
        /// Compare ths serializable version to another
        /// </summary>
        /// <param name="value"></param>
        public int CompareTo(SerializableVersion value)
        {
            if (value == null)
            {
                return 1;
            }
            // Parts are compared major, minor, build, revision, and the first difference decides,
            // so the result is always -1, 0 or 1. An absent part is -1 and sorts below 0, so 1.2
            // is less than 1.2.0 and 1.2.3 is less than 1.2.3.0.
            if (_major != value._major)
            {
                if (_major > value._major)
                {
                    return 1; 
                }
                return -1;
            }
            if (_minor != value._minor)
            {
                if (_minor > value._minor)
                {
                    return 1;
                }
                return -1;
            }
            if (_build != value._build)
            {
                if (_build > value._build)
                {
                    return 1;
                }
                return -1;
            }
            if (_revision == value._revision)
            {
                return 0;
            }
            if (_revision > value._revision)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Equals by checking if cast is valid and then comparing all components
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
        // Any other type, including System.Version, yields null here and so compares unequal.
        return Equals(obj as SerializableVersion);
        }

        /// <summary>
        /// Check equals by comparing all components
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Equals(SerializableVersion obj)
        {
            // This null test goes through the overloaded ==, which settles a null left side by
            // reference checks alone, so Equals and == never call each other endlessly.
            if (obj == null)
            {
                return false;
            }
            return ((((_major == obj._major) && (_minor == obj._minor)) && (_build == obj._build)) && (_revision == obj._revision));
        }

        /// <summary>
        /// Hash this version string
        /// </summary>
        /// <returns name="hash">
        /// Easiy way to compare one serializable version to the next
        /// but not a good idea to use as a Key into a hash table since
        /// current 4K Revision allows greater than 4096 revisions.
        /// Uses 0xFFF bitmask to extract last 12 bits (revision) 0.0.0.FFF
        /// Wont ever overlap from build since that is placed
        /// in the next 8 bits by build&0xFF
        /// </returns>
        public override int GetHashCode()
        {            
            int hash = 0;
            hash |= (this.Major & 0x0F) << 28;
            hash |= (this.Minor & 0xff) << 20;
            hash |= (this.Build & 0xff) << 12;
            hash |= (this.Revision & 0xfFF);
            return hash;
        }

        /// <summary>
        /// ToString override, builds appropriate string based
        /// last didgits.  
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Build is checked first, so a revision set through the property while build is -1 is
            // not printed.
            if (_build == -1)
            {
                return this.ToString(2);
            }
            if (_revision == -1)
            {
                return this.ToString(3);
            }
            return this.ToString(4);
        }

        /// <summary>
        /// ToString to actuall format the string
        /// </summary>
        /// <param name="fieldCount"></param>
        /// <returns></returns>
        public string ToString(int fieldCount)
        {
            // Counts 0 to 2 never look at build or revision. Any other count throws
            // ArgumentException unless it is 3 with a build, or 4 with both build and revision.
            switch (fieldCount)
            {
                case 0:
                    return string.Empty;

                case 1:
                    return _major.ToString();

                case 2:
                    return (_major + "." + _minor);
            }
            if (_build == -1)
            {
                object[] objArray5 = { "0", "2" };
                throw new ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper", objArray5), "fieldCount");
            }
            if (fieldCount == 3)
            {
                object[] objArray = { _major, ".", _minor, ".", _build };
                return string.Concat(objArray);
            }
            if (_revision == -1)
            {
                object[] objArray6 = { "0", "3" };
                throw new ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper", objArray6), "fieldCount");
            }
            if (fieldCount != 4)
            {
                object[] objArray7 = { "0", "4" };
                throw new ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper", objArray7), "fieldCount");
            }
            object[] objArray2 = { _major, ".", _minor, ".", _build, ".", _revision };
            return string.Concat(objArray2);
        }

        /// <summary>
        /// Compare two serializable versions
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator ==(SerializableVersion v1, SerializableVersion v2)
        {
            if (object.ReferenceEquals(v1, null))
            {
                return object.ReferenceEquals(v2, null);
            }
            return v1.Equals(v2);
        }

        /// <summary>
        /// Greater then override
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator >(SerializableVersion v1, SerializableVersion v2)
        {
            return (v2 < v1);
        }

        /// <summary>
        /// Greater then or equals override
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator >=(SerializableVersion v1, SerializableVersion v2)
        {
            return (v2 <= v1);
        }

        /// <summary>
        /// Not equals compare
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator !=(SerializableVersion v1, SerializableVersion v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Less then compare
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator <(SerializableVersion v1, SerializableVersion v2)
        {
            // The null test uses the overloaded ==. Only a null left side throws; a null right
            // side makes CompareTo return 1, so the result is false. Because > and >= swap their
            // operands, they throw when the right side is null.
            if (v1 == null)
            {
                throw new ArgumentNullException("v1");
            }
            return (v1.CompareTo(v2) < 0);
        }

        /// <summary>
        /// Less then or equals compare
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator <=(SerializableVersion v1, SerializableVersion v2)
        {
            if (v1 == null)
            {
                throw new ArgumentNullException("v1");
            }
            return (v1.CompareTo(v2) <= 0);
        }

        /// <summary>
        /// Easiy parse the version as a static parse method
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static SerializableVersion Parse(string input)
        {
            // Rejects null under the name "input" before ParseVersion's own check, which would
            // report "version".
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            return ParseVersion(input);
        }

        /// <summary>
        /// Implicit casts between Serializable version and normal version
        /// strips that last digit if the last item is -1
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static implicit operator SerializableVersion(Version version)
        {
            // System.Version also uses -1 for an undefined build or revision, so the checks pick
            // the matching constructor: new Version(1, 2) becomes 1.2 with both optional parts -1.
            // A null argument throws NullReferenceException at the first property read.
            if (version.Build == -1)
            {
                return new SerializableVersion(version.Major, version.Minor);
            }
            if (version.Revision == -1)
            {
                return new SerializableVersion(version.Major, version.Minor, version.Build);
            }
            return new SerializableVersion(version.Major, version.Minor, version.Build, version.Revision);
        }

        /// <summary>
        /// Try to convert to serializable version
        /// </summary>
        /// <param name="input"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(string input, out SerializableVersion result)
        {
            try
            {
                // Every exception is caught, including the one for null input, so failure always
                // gives false and a null result.
                result = ParseVersion(input);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Implicit to normal version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static implicit operator Version(SerializableVersion version)
        {
            // Same mapping in reverse. System.Version constructors reject negative parts, so a
            // build or revision below -1 stored through a setter throws
            // ArgumentOutOfRangeException here.
            if (version.Build == -1)
            {
                return new Version(version.Major, version.Minor);
            }
            if (version.Revision == -1)
            {
                return new Version(version.Major, version.Minor, version.Build);
            }
            return new Version(version.Major, version.Minor, version.Build, version.Revision);
        }
    }
}
