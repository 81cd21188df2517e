using System.Linq;
using FenveZa.Setup.Services.Devices.EtherCAT;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{   
    /// <summary>
    /// An object in the EtherCAT dictionary that has no Sub-objects
    /// </summary>
    public class SimpleObject : ObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleObject"/> class.
        /// </summary>
        /// <param name="objectType">The object model from the EtherCAT device definition XML</param>
        public SimpleObject(ObjectType objectType)
            : base((int)ParseHexDecString(objectType.Index.Value), 0)
        {
            ObjectType = objectType;
            // Name is the first entry of the name list, or null when the list is empty.
            Name = objectType.Name.FirstOrDefault()?.Value;
            Type = objectType.Type;
            BitSize = objectType.BitSize;
            // Simple objects always take sub-index 0, so they show their own index in the list.
            Flags = BuildFlagSummary(objectType.Flags);
        }

        /// <summary>
        /// Gets the ObjectType
        /// </summary>
        public ObjectType ObjectType { get; }
    }
}
