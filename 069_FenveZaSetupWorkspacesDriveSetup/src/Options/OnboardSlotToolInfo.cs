/*
 * Slot root node for a drive's onboard slot, titled with the name of the device in that slot.
 */
using System;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    internal sealed class OnboardSlotToolInfo<TToolFactory> : SlotRootToolInfo<TToolFactory>
        where TToolFactory : IToolFactory
    {
        public override int Index => ToolOrder.OnboardSlot;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Fieldbus.png");

        public OnboardSlotToolInfo(IWorkspaceDrive device) : base(OnboardOption(device), device)
        {
            // The header falls back to an empty string when the slot has no device or classifier.
            this.Header = this.Slot.Device?.Classifier?.DeviceName ?? "";
        }

        /// <summary>
        /// Picks the first onboard slot, the same one OnboardOptionToolFactory.IsToolSupported
        /// checks; returns null when there is none.
        /// </summary>
        private static Slots.ISlot OnboardOption(IWorkspaceDrive device)
        {
            var slot = device.Device.Slots.FirstOrDefault(s => s.SlotType == Slots.SlotType.Onboard);
            return slot;
        }
    }
}
