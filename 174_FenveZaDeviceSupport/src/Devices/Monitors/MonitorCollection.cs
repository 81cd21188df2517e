using FenveZa.Common.DataObjects;
using FenveZa.Common.Monitors;
using FenveZa.DeviceSupport.Devices.Monitors.SyncStatus;
using System;
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.DeviceSupport.Devices.Monitors
{
    /// <summary>
    /// <see cref="IMonitor"/>s that can be parents to a <see cref="Device"/>.
    /// </summary>
    public class MonitorCollection : DataObject
    {
        /// <summary>
        /// A unique Guid <see cref="Guid"/> to identify this collection.
        /// </summary>
        public static readonly Guid MonitorCollectionTypeGuid = new Guid("53175026-daea-4b57-adad-cdb6c8ef5e5c");

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorCollection"/> class.
        /// </summary>
        internal MonitorCollection()
        {
        }

        /// <summary>
        /// Gets the type <see cref="Guid"/>. Use this <see cref="Guid"/> for all instances of this type.
        /// </summary>
        public override Guid TypeGuid => MonitorCollectionTypeGuid;

        /// <summary>
        /// Gets a value indicating whether the specified object child can be a child of this object.
        /// </summary>
        /// <param name="child">The object to test.</param>
        /// <returns>
        /// true if <see cref="IDataObject" /> child can be added to this <see cref="Children" /> collection; otherwise false.
        /// </returns>
        protected override bool OnAcceptsChild(IDataObject child) => child is IMonitor;

        /// <summary>
        /// Gets a value indicating whether the specified object can be set as the parent of this object.
        /// </summary>
        /// <param name="parent">The object to test.</param>
        /// <returns>
        /// true if <see cref="IDataObject" /> can be set as the Parent membr; otherwise false.
        /// </returns>
        protected override bool OnAcceptsParent(IDataObject parent) => parent is Device;

        /// <summary>
        /// Called before the Parent property is set.
        /// </summary>
        protected override void OnParentSet()
        {
            // Each time the collection is attached to a Device it gets its own sync status
            // monitor.
            if (Parent is Device)
            {
                // The monitor's OnParentSet subscribes to the device and refreshes, so it needs
                // the Device parent already in place.
                AddChild(new SyncStatusMonitor());
            }
        }
    }
}
