/*
 * Base node for one option slot. It subscribes to the slot's Device property and, on every change
 * and once at construction, rebuilds its children from GetDeviceTools. It also resets the header
 * to "caption - device name", or "caption - " plus the Empty resource when the slot has no device.
 * Visibility follows whether the slot currently holds a device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    internal abstract class SlotRootToolInfo : ToolInfoBase
    {
        protected abstract IEnumerable<IToolInfo> GetDeviceTools(Devices.IDevice device);

        /// <summary>
        /// Expression-bodied, so each read creates a new Guid with the same value and equality
        /// comparisons still match.
        /// </summary>
        internal static Guid SlotToolGuid => new Guid("{9AF9F3A7-74E1-4C2D-AA23-48EE49B4E5F5}");

        internal Slots.ISlot Slot { get; }

        public override Guid Guid => SlotToolGuid;

        /// <summary>
        /// Slot nodes sort by slot number.
        /// </summary>
        public override int Index => this.Slot.Number;

        public override string Category => ToolInfoBase.LogicalNode;

        public override ToolType ToolType => ToolType.Logical;

        protected override ITool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// slot must be non-null, because the next lines dereference Slot to subscribe to it.
        /// </summary>
        protected SlotRootToolInfo(Slots.ISlot slot, IWorkspaceDrive device) : base(device, slot?.Device)
        {
            this.Slot = slot;
            this.Slot.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(Slots.ISlot.Device))
                {
                    this.CheckDevice();
                }
            };

            this.CheckDevice();
        }

        /// <summary>
        /// Leaves Slot null. CheckToolStatus tolerates that through its null-conditional access.
        /// </summary>
        protected SlotRootToolInfo(IWorkspaceDrive device) : base(device)
        {
        }

        public override void CheckToolStatus()
        {
            this.Visible = this.Slot?.Device != null;
        }

        private void CheckDevice()
        {
            // Old children are cleared first, so a device swap never leaves the previous device's
            // tools beside the new ones.
            this.ClearDeviceTools();

            this.Visible = this.Slot.Device != null;
            this.Header = this.Slot.Caption + " - " + SR.Empty;

            var device = this.Slot?.Device;
            if (device != null)
            {
                // Overwrites the empty-slot header set above. Example: a caption of "Slot 1" and a
                // device named "A" give "Slot 1 - A".
                this.Header = this.Slot.Caption + " - " + device?.Classifier.DeviceName;

                foreach (var childTool in this.GetDeviceTools(device ))
                {
                    this.InternalChildren.Add(childTool);
                }
            }

            this.CheckToolStatus();
        }

        private void ClearDeviceTools()
        {
            // Iterates a snapshot so that removing children does not alter the sequence being
            // enumerated. ClearTool runs on each child before it is detached.
            foreach (var childTool in this.Children.ToList())
            {
                childTool.ClearTool();
                this.InternalChildren.Remove(childTool);
            }
        }
    }
}
