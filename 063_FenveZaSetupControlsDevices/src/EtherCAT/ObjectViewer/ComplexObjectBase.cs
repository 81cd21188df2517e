using FenveZa.CommsServer;
using FenveZa.Setup.Services.Devices.EtherCAT;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace FenveZa.Setup.Controls.Devices.EtherCAT.ObjectViewer
{
    /// <summary>
    /// Base for objects with child rows; children are added to the shared display list and linked
    /// to their parent by the same index.
    /// </summary>
    public abstract class ComplexObjectBase : ObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexObjectBase"/> class.
        /// </summary>
        /// <param name="items">The collection to add the child elements to</param>
        /// <param name="type">The datatype object from the device description XML</param>
        /// <param name="objectType">The object type from the device description XML</param>
        protected ComplexObjectBase(ObservableCollection<ObjectBase> items, DataTypeType type, ObjectType objectType)
            : base((int)ParseHexDecString(objectType.Index.Value), 0)
        {
            Collection = items;
            ObjectType = objectType;
            DataType = type;
            Name = objectType.Name.FirstOrDefault()?.Value;
            Type = objectType.Type;
            BitSize = objectType.BitSize;
            Flags = BuildFlagSummary(objectType.Flags);
        }

        /// <summary>
        /// Gets the DataTypeType object from the loaded EtherCAT XML
        /// </summary>
        public DataTypeType DataType { get; }

        /// <summary>
        /// Gets the ObjectTypt object from the loaded EtherCAT XML
        /// </summary>
        public ObjectType ObjectType { get; }

        /// <summary>
        /// Gets the collection that this complex object should add child objects to
        /// </summary>
        protected ObservableCollection<ObjectBase> Collection { get; }

        /// <summary>
        /// Set the value
        /// </summary>
        /// <param name="value">Value to set</param>
        /// <param name="refresh">
        /// Sets to true if the whole table will need to be refreshed (i.e. this items structure has changed i.e. mapping change) 
        /// False otherwise
        /// </param>
        /// <returns>
        /// True if the value is set ok, false if it maps to internal state values such as Index or SubIndex
        /// </returns>
        public override bool SetValue(ParameterIDAndValueAndDPs value, out bool refresh)
        {
            if (base.SetValue(value, out refresh))
            {
                // The written value is the entry count, so rows with a sub-index above it are
                // hidden; e.g. a count of 2 shows the parent and sub-indexes 1 and 2.
                foreach (var item in Collection.Where(i => i.Index == this.Index))
                {
                    item.ShowItem = item.SubIndex <= value.Value.UINTData;
                }

                // Row visibility may have changed, so the caller is told to redraw the whole
                // table.
                refresh = true;

                return true;
            }

            return false;
        }

        internal abstract void Populate();
    }
}
