using System.Linq;
using System.Net.NetworkInformation;

namespace FenveZa.Services.Devices.Connections.Discovery
{
    /// <summary>
    /// Values start at 5 and count up in the order listed, so reordering members changes their
    /// numbers.
    /// </summary>
    public enum RtuBaudRates
    {
        Baud115200 = 5,
        Baud57600,
        Baud38400,
        Baud19200,
    }

    public class RtuSettings
    {

        /// <summary>
        /// 0-based offset index of Com Ports
        /// </summary>
        public int SpecificComPort { get; set; }
        public bool UseSpecificBaudRate { get; set; }

        /// <summary>
        /// Offset of baudrate
        /// </summary>
        public RtuBaudRates SpecificBaudRate { get; set; }
        
        /// <summary>
        /// Rtu drive nodes start from 1
        /// </summary>
        public int FromRtuNode { get; set; }
        
        /// <summary>
        /// Rtu drive nodes start from 1
        /// </summary>
        public int ToRtuNode { get; set; }



        public RtuSettings()
        {
            // Minus one means no specific port is chosen.
            SpecificComPort = -1;
            // Default scan covers nodes 1 through 5 inclusive.
            FromRtuNode = 1;
            ToRtuNode = 5;
            // Only applied when UseSpecificBaudRate is set, which is false by default.
            SpecificBaudRate = RtuBaudRates.Baud19200;
        }

        /// <summary>
        /// Shallow copy is enough because every field is a value type.
        /// </summary>
        public RtuSettings Clone()
        {
            return (RtuSettings)this.MemberwiseClone();
        }
    }
}
