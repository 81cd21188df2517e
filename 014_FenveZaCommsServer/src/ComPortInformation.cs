using System;
using System.IO;
using System.Text.RegularExpressions;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class describes a com port on the local device.
    /// </summary>
    public class ComPortInformation : IComparable<ComPortInformation>
    {
        #region Properties

        private int _portNumber;

        /// <summary>
        /// The name of the port as reported by the operating system.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The system port number.
        /// </summary>
        public int PortNumber
        {
            get { return _portNumber; }
            private set
            {
                // Only negative values are rejected; 0 is allowed.
                if (value < 0)
                    throw new InvalidDataException("Port number cannot be less than zero");
                _portNumber = value;
            }
        }

        /// <summary>
        /// A string that is suitable for identifying the port to the user
        /// </summary>
        // Just return COM#
        public string PortName => string.Format("COM{0}", PortNumber);

        /// <summary>
        /// The system friendly name for the port.
        /// </summary>
        public string FriendlyName => string.IsNullOrEmpty(Description)
                    ? PortName
                    : string.Format("{0} ({1})", Description, PortName);
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance from a port number. The description is set to the port name.
        /// </summary>
        /// <param name="number">The port number.</param>
        public ComPortInformation(int number)
        {
            // The field is set directly, so this constructor skips the negative-number check.
            _portNumber = number;
            Description = PortName;
        }

        /// <summary>
        /// Creates an instance from a friendly name.
        /// </summary>
        /// <param name="friendlyName">The friendly name, which must have the format "description (portName)"
        /// i.e., "Prolific USB-to-Serial Comm Port (COM8)"</param>
        public ComPortInformation(string friendlyName)
        {
            if (!IsValidFriendlyName(friendlyName))
                throw new InvalidDataException("Port friendly name not in correct format");

            // Get the Description and PortNumber parts out of the FriendlyName. 
            string f;
            // The description is the text before "COM", with trailing '(' and spaces removed.
            PortNumber = GetPortNumberAndDescriptionFromFriendlyName(friendlyName, out f);
            Description = f;
        }

        /// <summary>
        /// Creates an instance from a description and port number.
        /// </summary>
        /// <param name="description">A short description of the port.</param>
        /// <param name="portNumber">The port number.</param>
        public ComPortInformation(string description, int portNumber)
        {
            Description = description;
            PortNumber = portNumber;
        }

        #endregion

        #region IComparable<ComPortInformation> Members

        public int CompareTo(ComPortInformation other)
        {
            // A null other sorts after this instance.
            if (other == null)
                return -1;
            // Equal port numbers with different descriptions also compare as 0, which matches
            // Equals only on the port number.
            if (Equals(other))
                return 0;
            if (PortNumber < other.PortNumber)
                return -1;
            if (PortNumber > other.PortNumber)
                return 1;
            return 0;
        }

        #endregion

        #region Equality Members

        public bool Equals(ComPortInformation other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other._portNumber == _portNumber && Equals(other.Description, Description);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass is never equal to a base instance.
            return obj.GetType() == typeof(ComPortInformation) && Equals((ComPortInformation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null Description, which the (description, portNumber) constructor allows,
                // hashes as 0.
                return (_portNumber * 397) ^ (Description != null ? Description.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ComPortInformation left, ComPortInformation right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ComPortInformation left, ComPortInformation right)
        {
            return !Equals(left, right);
        }

        #endregion

        public override string ToString()
        {
            return FriendlyName;
        }

        #region Public methods

        /// <summary>
        /// Check if the supplied string represents a COM device
        /// </summary>
        /// <param name="friendlyName">A windows device enumerated friendly name</param>
        /// <returns>True if string is COM#</returns>
        public static bool IsValidFriendlyName(string friendlyName)
        {
            // The pattern is not anchored, so any text holding COM followed by a digit passes;
            // "COM1234" also matches on its first three digits.
            Regex regex = new Regex(@".*COM\d{1,3}");
            return regex.IsMatch(friendlyName);
        }

        /// <summary>
        /// Extract the port number and description from a MS device friendly name
        /// </summary>
        /// <param name="friendlyName">Friendly name, e.g., "Prolific USB-to-Serial Comm Port (COM8)"</param>
        /// <param name="description">The description part of the name, i.e., "Prolific USB-to-Serial Comm Port"</param>
        /// <returns>The port number part of the name, i.e., 8</returns>
        public static int GetPortNumberAndDescriptionFromFriendlyName(string friendlyName, out string description)
        {
            // Get the Description and PortNumber parts out of the FriendlyName. 
            Regex regex = new Regex(@"(?<Description>.*)COM(?<PortNumber>\d{1,3})");
            // Matching is greedy, so with several "COM" substrings the last one followed by digits
            // supplies the number. At most three digits are parsed, which keeps int.Parse from
            // overflowing.
            if (regex.IsMatch(friendlyName))
            {
                var result = regex.Match(friendlyName);
                description = result.Groups["Description"].Value.TrimEnd(new[] { '(', ' ' });
                return int.Parse(result.Groups["PortNumber"].Value);
            }
            // Returns -1 with an empty description when no COM# is found; the constructor would
            // throw on -1.
            description = string.Empty;
            return -1;
        }

        /// <summary>
        /// Get the port number from a simple port name in the format "COM#".
        /// </summary>
        /// <param name="name">Port name, e.g., "COM3"</param>
        /// <returns>The port number, or 0 if the name is not in that format</returns>
        public static int GetPortNumberFromSimpleName(string name)
        {
            // Matching is case-sensitive, and a name such as "COM-1" parses to a negative number,
            // which GetPorts then treats as not present.
            if (!string.IsNullOrEmpty(name) && name.StartsWith("COM") && int.TryParse(name.Substring(3), out int portNumber))
            {
                return portNumber;
            }
            return 0;
        }

        #endregion
    }
}
