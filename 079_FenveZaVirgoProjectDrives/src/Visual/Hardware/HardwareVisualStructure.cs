using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Tools;

namespace FenveZa.Virgo.Project.Drives.Visual.Hardware
{
    /// <summary>
    /// Visual structure for the drive hardware.
    /// This visual structure contains all the visual structure components that represent the hardware of the drive.
    /// </summary>
    public sealed class HardwareVisualStructure : VisualStructure
    {
        private readonly IDevice _drive;

        private DriveHardwareVisualStructure _driveHardwareVisualStructure;

        /// <summary>
        /// Gets the drive.
        /// </summary>
        internal IDevice Device
        {
            get
            {
                return this._drive;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareVisualStructure"/> class.
        /// </summary>
        /// <param name="drive">
        /// Drive
        /// </param>
        /// <param name="noIcons">
        /// True if no icons should be shown in the parameter display
        /// </param>
        public HardwareVisualStructure(IDevice drive, bool noIcons = false)
        {
            this._drive = drive;

            this.Text = SR.Dashboard;
            this.ToolTip = "";

            // Data object is the node itself, unlike the drive node, whose data object is the
            // device.
            this.DataObject = this;

            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveHomepageIcon.png");

            this.ForceCommandExecuteOnDoubleClick = true;

            this.AddChildren();
        }

        /// <summary>
        /// Add all the child visual structures.
        /// </summary>
        private void AddChildren()
        {
            this._driveHardwareVisualStructure = new DriveHardwareVisualStructure(this._drive);
            // The drive's own hardware entry is always first, ahead of the slot entries.
            this.Add(this._driveHardwareVisualStructure);

            // Scan through the slot list.
            // Create VS for any slot which contains a device
            // Do not create VS for drive (Drive IS the device)
            // Do not create VS for devices which should not be shown

            var slotInspector = IoC.GetInstance<ISlotInspector>();
            // Which slots are visible is decided by the slot inspector; this method adds every
            // slot it returns, in the order returned.
            var visibleSlots =
                slotInspector.GetVisibleSlots(this._drive);

            var structureFactory = IoC.GetInstance<ISlotHardwareVisualStructureFactory>();

            // Go through each slot to add all the visual structure for all connected and recognised devices.
            foreach (var slot in visibleSlots)
            {
                // Add the Visual Structure.
                this.Add(structureFactory.CreateSlotHardwareVisualStructure(slot));
            }
        }
    }
}
