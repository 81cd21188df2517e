/*
 * Creates a VisualStructure for one slot's hardware.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Slots;

namespace FenveZa.Virgo.ProjectActivity.Slots.Tools
{
    public interface ISlotHardwareVisualStructureFactory
    {
        #region Methods

        VisualStructure CreateSlotHardwareVisualStructure(ISlot slot);

        #endregion
    }
}
