using System.Collections.Generic;
using System.Data;

namespace FenveZa.TorsaRex.PowerSystemDiagTool
{
    /// <summary>
    /// Stores power system node details
    /// </summary>
    public class PowerNode
    {
        /// <summary>
        /// The parameter table is built once here from the node type, so a node's parameter list is
        /// fixed for its lifetime.
        /// </summary>
        public PowerNode(string nodeName, PowerNodeType nodeType, string nodePath)
        {
            PowerNodeName = nodeName;
            TypeOfPowerNode = nodeType;
            PowerNodePath = nodePath;
            SubNodes = new List<PowerNode>();
            // This replaces the property's initial empty table; a None node gets a table with both
            // columns and no rows.
            PowerNodeParameterData = PowerNodeParameters.GetPowerNodeParameterData(nodeType);
        }

        /// <summary>
        /// Gets the name of the power node
        /// </summary>
        public string PowerNodeName { get; private set; }

        /// <summary>
        /// Gets the type of  power node
        /// </summary>
        public PowerNodeType TypeOfPowerNode { get; private set; }

        /// <summary>
        /// Gets the power node path
        /// </summary>
        public string PowerNodePath { get; private set; }

        /// <summary>
        /// Gets a PowerNode DataTable (Parameter Number, Parameter Name)
        /// </summary>
        public DataTable PowerNodeParameterData { get; private set; } = new DataTable();

        /// <summary>
        /// Child nodes shown under this one in the tree; the XAML template binds to this name, so
        /// renaming it breaks the tree.
        /// </summary>
        public IList<PowerNode> SubNodes { get; private set; }
    }

    /// <summary>
    /// Defines the power system node types
    /// </summary>
    public enum PowerNodeType
    {
        /// <summary>
        /// The discovery code and the parameter lookup switch on these values, so a new type needs
        /// a table and a case in GetPowerNodeParameterData.
        /// </summary>
        ParallelInterface,
        PowerBoard,
        RectifierAuxiliary,
        Rectifier,
        /// <summary>
        /// Used for status and error entries; it has no parameters and its path is shown as is,
        /// without the name appended.
        /// </summary>
        None
    }
}
