using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Slots.Tools;

namespace FenveZa.Virgo.Project.Slots.Visual
{
    /// <summary>
    /// Builds the hardware node of a slot for the drive's hardware node (FenveZa.Virgo.Project.Drives).
    /// </summary>
    [Export(typeof(ISlotHardwareVisualStructureFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SlotHardwareVisualStructureFactory : ISlotHardwareVisualStructureFactory
    {
        public VisualStructure CreateSlotHardwareVisualStructure(ISlot slot)
        {
            return new SlotHardwareVisualStructure(slot);
        }
    }
}
