using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    [ExportDeviceFeature]
    public class DriveViewFeature : IDeviceFeature
    {
        public DriveViewFeature()
        {
            // A new Guid for each instance, so it is not stable between runs.
            Guid = Guid.NewGuid();
        }

        public void OnDeviceCreation(IDevice device)
        {
            // Attach to parent device
            CTItem deviceItem = device as CTItem;
            // Only CTItem devices placed directly under a project get drive view data. Option
            // devices get theirs through SlotViewData when their slot is populated.
            if (deviceItem != null && deviceItem.Parent is IProject)
            {
                // Get device view data for the device
                DriveViewData deviceViewData = new DriveViewData(device);
                deviceItem.AddChild(deviceViewData);

                // Create slot view data
                foreach (ISlot slot in device.Slots)
                {
                    AddSlotData(slot);
                }
            }
        }

        private void AddSlotData(ISlot slot)
        {
            CTItem slotItem = slot as CTItem;
            if (slotItem != null)
            {
                SlotViewData slotViewData = new SlotViewData(slot);
                slotItem.AddChild(slotViewData);
            }
        }

        public void OnDeviceLoading(IDevice device)
        {
            // Loading a saved device attaches the same children as creating a new one.
            this.OnDeviceCreation(device);
        }

        #region IDeviceFeature Members

        /// <summary>
        /// Get the feature ui commands
        /// </summary>
        public CommandCollection FeatureCommands
        {
            get
            {
                // A new empty collection on every read; this feature adds no commands.
                return new CommandCollection();
            }
        }

        /// <summary>
        /// Get the allocated feature Guid
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Get the feature name
        /// </summary>
        public string Name
        {
            get { return "Feature.ViewOrganiser.Drive"; }
        }

        /// <summary>
        /// Initialise the feature
        /// </summary>
        public void Initialise()
        {
            // nothing to do
        }

        #endregion
    }
}
