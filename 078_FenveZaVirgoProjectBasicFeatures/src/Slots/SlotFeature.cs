using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using System;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.BasicFeatures.Slots
{
    /// <summary>
    /// Feature for adding visible slots to device belonging to the device.
    /// </summary>
    [ExportDeviceFeature]
    public class SlotFeature : IDeviceFeature
    {
        /// <summary>
        /// MEF sets this on composition, and it stays null until then.
        /// </summary>
        [Import]
        private ISlotInspector _slotInspector = null;

        public SlotFeature()
        {
            // A new Guid is made for every instance, so it differs between runs.
            Guid = Guid.NewGuid();
        }
        #region IDeviceFeature Members

        public void Initialise()
        {
            ///Nothing is done at the moment as this feature is mostly extending the OnDeviceCreation and OnDeviceLoading method
        }

        public string Name
        {
            get { return "Feature.Slot"; }
        }

        public Guid Guid { get; private set; }

        public ActivityShell.Commands.CommandCollection FeatureCommands
        {
            get { return null; }
        }

        public void OnDeviceCreation(IDevice device)
        {
            CTItem ctItem = device as CTItem;

            // Only a CTItem can hold child nodes, so other devices are skipped without error.
            if (ctItem == null)
            {
                return;
            }

            //Loop all slots that is visible for entered device and add the slot CTItem as a child node for the entered device
            foreach(ISlot slot in _slotInspector.GetVisibleSlots(device))
            {
                CTItem child = slot as CTItem;

                // A slot that is not a CTItem cannot appear in the tree and is skipped.
                if (child != null)
                {
                    ctItem.AddChild(child);
                }
            }
        }

        public void OnDeviceLoading(IDevice device)
        {
            // Loading reuses the creation path, so visible slots are attached to loaded devices
            // the same way as to newly created ones.
            OnDeviceCreation(device);
        }

        #endregion
    }
}
