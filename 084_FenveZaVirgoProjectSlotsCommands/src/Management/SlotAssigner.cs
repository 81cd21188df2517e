using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.Virgo.Project.Slots.Management
{
    /// <summary>
    /// The slot a slot command acts on (the command parameter) and the project drive that owns it; valid when
    /// both are known.
    /// </summary>
    public class SlotAssigner
    {
        public SlotAssigner(CommandContext commandContext)
        {
            Slot = commandContext?.Parameter as ISlot;
            Drive = Slot?.ParentDevice as IDrive;
        }

        public ISlot Slot { get; }

        public IDrive Drive { get; }

        public bool IsValid => Slot != null && Drive != null;

        /// <summary>
        /// Takes the option module out of the slot; the drive's parameter file drops the option as well, so the
        /// two stay in step.
        /// </summary>
        public void RemoveOption()
        {
            if (!IsValid || Slot.Device == null)
            {
                return;
            }

            (Drive.ValueProvider as IParameterFile)?.RemoveOption(Slot.Number);
            Slot.Device = null;
        }
    }
}
