/*
 * Acts as a container in the data-object tree that accepts only slots as children and only a
 * device as its parent. Clear detaches every slot it holds.
 */
using System;
using System.Linq;

using FenveZa.Common.DataObjects;
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.DeviceSupport.Devices
{
    public class SlotCollection : DataObject
    {
        public static readonly Guid SlotCollectionTypeGuid = Guid.Parse("{E22BC40D-71CE-49C6-B7C8-AD23CC51D05A}");

        public override Guid TypeGuid
        {
            get { return SlotCollectionTypeGuid; }
        }

        internal SlotCollection()
        {
        }

        protected override bool OnAcceptsChild(IDataObject child)
        {
            return child is ISlot;
        }

        protected override bool OnAcceptsParent(IDataObject parent)
        {
            return parent is IDevice;
        }

        internal void Clear()
        {
            // Delete children from slot collection and ultimately remove all references
            foreach (var child in Children.ToList())
            {
                RemoveChild(child);
            }
        }
    }
}
