namespace FenveZa.CommsServer
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a drive on a device
    /// </summary>
    public interface IDriveNode : INode
    {
        /// <summary>
        /// Drive type, from drive specific information.
        /// </summary>
        int DriveType { get; set; }

        /// <summary>
        /// Derivative code.
        /// </summary>
        int Derivative { get; set; }

        /// <summary>
        /// Drive status.
        /// </summary>
        int Status { get; set; }

        /// <summary>
        /// ID of factory fitted option
        /// </summary>
        int FactoryFitOptionID { get; set; }

        /// <summary>
        /// List of option modules
        /// </summary>
        List<IOptionNode> OptionModules { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Drive name.
        /// </summary>
        string DriveName { get; set; }

        /// <summary>
        /// Entry slot number.
        /// </summary>
        int EntrySlotNumber { get; set; }

        /// <summary>
        /// Is this node a duplicate?
        /// </summary>
        bool IsDuplicate { get; set; }

        /// <summary>
        /// Whether we are connected to this node.
        /// </summary>
        bool IsConnected { get; set; }

        /// <summary>
        /// Whether the node is paired via another method.
        /// </summary>
        bool IsPaired { get; set; }

        /// <summary>
        /// Signal strength of connection
        /// </summary>
        short BLStrength { get; set; }
    }
}
