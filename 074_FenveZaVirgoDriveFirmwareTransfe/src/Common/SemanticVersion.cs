using System.Text.RegularExpressions;
using UICommonWPFCustomControls = FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    /// <summary>
    /// Basic class for software version representation
    /// </summary>
    class SemanticVersion : System.IComparable, System.IComparable<SemanticVersion>
    {
        /// <summary>
        /// Major number
        /// </summary>
        public byte Major { get; }

        /// <summary>
        /// Minor number
        /// </summary>
        public byte Minor { get; }

        /// <summary>
        /// Build number
        /// </summary>
        public byte Build { get; }

        /// <summary>
        /// Revision number
        /// </summary>
        public byte Revision { get; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SemanticVersion()
        {

        }

        /// <summary>
        /// Constructor to build version info from byte values
        /// </summary>
        /// <param name="major">Major number in range [0...255]</param>
        /// <param name="minor">Minor number in range [0...255]</param>
        /// <param name="build">Build number in range [0...255]</param>
        /// <param name="revision">Revision number in range [0...255]</param>
        public SemanticVersion(byte major, byte minor, byte build = 0, byte revision = 0)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>
        /// Constructor from array of bytes
        /// </summary>
        /// <param name="version">Array of bytes represents version major.minor.build.revision</param>
        public SemanticVersion(byte[] version)
        {
            // Missing trailing bytes leave those fields at 0 and bytes past the fourth are
            // ignored. A null array throws on the Length access.
            if (version.Length >= 1)
                Major = version[0];
            if (version.Length >= 2)
                Minor = version[1];
            if (version.Length >= 3)
                Build = version[2];
            if (version.Length >= 4)
                Revision = version[3];
        }
        
        /// <summary>
        /// Constructor from string
        /// </summary>
        /// <param name="version">String representation of version i.e. 1.2.3.4</param>
        public SemanticVersion(string version)
        {
            // Anything other than digits, dots and commas is dropped first, so a "V" prefix or
            // spaces do not break parsing. For example, "V02.03,14" becomes "02.03,14".
            version = Regex.Replace(version, @"[^0-9.,]", "");
            // Commas act as separators, so "02.03,14" becomes "02.03.14" before splitting.
            version = Regex.Replace(version, @",+", "."); //Change the coma to dot
            // Repeated dots collapse into one. Without this, "1..2" would split into an empty
            // middle part, which parses as 0 and pushes 2 into Build instead of Minor.
            version = Regex.Replace(version, @"\.{2,}", "."); //If in the case the is more then one dot to replace by one dot
            // Only the first four parts are used and any extra parts are ignored. Missing parts
            // keep the default of 0.
            string[] charValue = version.Split('.');
            if (charValue.Length >= 1)
                Major = Parse(charValue[0]);
            if (charValue.Length >= 2)
                Minor = Parse(charValue[1]);
            if (charValue.Length >= 3)
                Build = Parse(charValue[2]);
            if (charValue.Length >= 4)
                Revision = Parse(charValue[3]);
        }

        /// <summary>
        /// Constructor to build version info from int (23140 = 02.03.14.00)
        /// </summary>         
        /// <param name="version">Version as int value</param>
        public SemanticVersion(int version) : this(ParseVersionIntToString(version))
        {
        }
        
        /// <summary>
        /// String representation
        /// </summary>
        /// <returns>String in format V02.03.14.00</returns>
        public override string ToString()
        {
            return string.Format("V{0:D2}.{1:D2}.{2:D2}.{3:D2}",
                Major, Minor, Build, Revision);
        }

        /// <summary>
        /// Parses int value
        /// </summary>
        /// <param name="version">Version as int</param>
        /// <returns>String representation of int version number</returns>
        static string ParseVersionIntToString(int version)
        {
            // The int goes through the shared converter's text form and then through the string
            // constructor. Whatever that text contains is cleaned and split by the same rules.
            return (string)(new UICommonWPFCustomControls.Converters.VersionNumberToStringConverter())
                .Convert(version, typeof(string), null,
                    System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses byte value from string
        /// </summary>
        /// <param name="version">String value</param>
        /// <returns>Byte value between 0..255</returns>
        private static byte Parse(string version)
        {
            // A part that is not a number or is above 255 becomes 0 rather than throwing. For
            // example, "300" gives 0, so "1.300" reads as V01.00.00.00.
            byte valueFromString;
            bool parseSuccess = byte.TryParse(version, out valueFromString);
            return parseSuccess ? valueFromString : (byte) 0;
        }

        #region Interface implementation

        /// <summary>
        /// &lt; 0 – this instance precedes version & obj in the sort order.
        ///
        /// &gt; 0 – this instance follows version & obj in the sort order.
        /// 
        /// -- Microsoft ----------------------------------------------------------------
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public int CompareTo(string version)
        {
            // The text is parsed with the same lenient rules as the string constructor, so
            // unparsable text compares like V00.00.00.00.
            return this.CompareTo(new SemanticVersion(version));
        }

        /// <summary>
        /// &lt; 0 – this instance precedes version & obj in the sort order.
        ///
        /// &gt; 0 – this instance follows version & obj in the sort order.
        /// 
        /// -- Microsoft ----------------------------------------------------------------
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Anything that is not a SemanticVersion becomes null here. It therefore compares as
            // smaller, and this instance gets 1.
            SemanticVersion ver = obj as SemanticVersion;
            return this.CompareTo(ver);
        }

        /// <summary>
        /// &lt; 0 – this instance precedes version & obj in the sort order.
        ///
        /// &gt; 0 – this instance follows version & obj in the sort order.
        /// 
        /// -- Microsoft ----------------------------------------------------------------
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(SemanticVersion other)
        {
            // This == is the overloaded operator. It returns true for a null argument without
            // recursing back into CompareTo, and a null other always sorts before any instance.
            if (other == null)
                return 1;

            if (ReferenceEquals(this, other))
                return 0;

            // Fields are compared numerically from Major down to Revision, and the first
            // difference decides. So 1.10 is greater than 1.9, which plain text comparison would
            // get wrong.
            if (this.Major != other.Major)
                return this.Major.CompareTo(other.Major);

            if (this.Minor != other.Minor)
                return this.Minor.CompareTo(other.Minor);

            if (this.Build != other.Build)
                return this.Build.CompareTo(other.Build);

            // All higher fields are equal at this point, so Revision alone gives the result,
            // including 0 for identical versions.
            return this.Revision.CompareTo(other.Revision);
        }

        /// <summary>
        /// The CompareTo methods are used internally when sorting lists of versions. It would be cumbersome to use when comparing versions. Therefore, I overrode the comparison operators:
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <![CDATA[
        ///- http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        ///  ]]>
        public static bool operator >(SemanticVersion first, SemanticVersion second)
        {
            // The left operand must not be null, because CompareTo is called on it. A null right
            // operand counts as smaller, so any version > null is true.
            return first.CompareTo(second) > 0;
        }

        /// <summary>
        /// The CompareTo methods are used internally when sorting lists of versions. It would be cumbersome to use when comparing versions. Therefore, I overrode the comparison operators:
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <![CDATA[
        ///- http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        ///  ]]>
        public static bool operator <(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) < 0;
        }

        /// <summary>
        /// The CompareTo methods are used internally when sorting lists of versions. It would be cumbersome to use when comparing versions. Therefore, I overrode the comparison operators:
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <![CDATA[
        ///- http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        ///  ]]>
        public static bool operator >=(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) >= 0;
        }

        /// <summary>
        /// The CompareTo methods are used internally when sorting lists of versions. It would be cumbersome to use when comparing versions. Therefore, I overrode the comparison operators:
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <![CDATA[
        ///- http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        ///  ]]>
        public static bool operator <=(SemanticVersion first, SemanticVersion second)
        {
            return first.CompareTo(second) <= 0;
        }

        /// <summary>
        /// Allways override Equals and GetHashCode together, I guess is good pratice:
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <![CDATA[
        /// - http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        /// - http://stackoverflow.com/questions/371328/why-is-it-important-to-override-gethashcode-when-equals-method-is-overridden
        ///  ]]>
        public override bool Equals(object obj)
        {
            // A null or a non-version object yields false, because CompareTo then returns 1.
            return this.CompareTo(obj as SemanticVersion) == 0;
        }

        /// <summary>
        /// Allways override Equals and GetHashCode together, I guess is good pratice:
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <![CDATA[
        /// - http://www.codeproject.com/Tips/160298/A-Simple-Version-Class-in-NET
        /// - http://stackoverflow.com/questions/371328/why-is-it-important-to-override-gethashcode-when-equals-method-is-overridden
        ///  ]]>
        public override int GetHashCode()
        {
            // https://blogs.msdn.microsoft.com/ericlippert/2011/02/28/guidelines-and-rules-for-gethashcode/
            // https://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
            int hash = 17;
            hash = hash * 23 + Major.GetHashCode();
            hash = hash * 23 + Minor.GetHashCode();
            hash = hash * 23 + Build.GetHashCode();
            hash = hash * 23 + Revision.GetHashCode();
            return hash;
        }

        /// <summary>       
        /// This also solves the equality issues that are present in the comparison part of the above class.
        /// Overloading this operator also means that reference comparison is not supported implicitly, 
        /// hence the movement to the other implementation. 
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(SemanticVersion a, SemanticVersion b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                // ReferenceEquals and the casts to object below keep these null checks from
                // calling this operator again recursively.
                return true;
            }

            // If one is null, but not both, return false.
            if (((object) a == null) || ((object) b == null))
            {
                return false;
            }

            // Return true if the fields match:
            if ((a.Major == b.Major) && (a.Minor == b.Minor) && (a.Build == b.Build) && (a.Revision == b.Revision))
            {
                // This is a field-by-field check that gives the same answer as CompareTo returning
                // 0, so == and Equals agree.
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// The logical comparison needs to be inverted:
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(SemanticVersion a, SemanticVersion b)
        {
            // Defined through == so that the two operators can never disagree, including on null
            // operands.
            return !(a == b);
        }
        #endregion
    }
}
