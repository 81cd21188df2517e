/*
 * Holds one parameter filter's criteria (slot, menu, parameter number and text) and compares
 * filters by value, so two filters built separately with the same criteria count as the same
 * filter.
 */
namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// A parameter filter by slot, menu and parameter number (-1 matches any) and by text. Two
    /// filters with the same criteria are equal.
    /// </summary>
    public class SimpleParameterFilter : IParameterFilter
    {
        /// <summary>
        /// Chains through the two-argument constructor, so slot and parameter are both -1. For
        /// example, new SimpleParameterFilter(3) filters on menu 3 only.
        /// </summary>
        public SimpleParameterFilter(int menuNumber)
            : this(menuNumber, -1)
        {
        }

        public SimpleParameterFilter(int menuNumber, int parameterNumber)
            : this(-1, menuNumber, parameterNumber)
        {
        }

        public SimpleParameterFilter(int slotNumber, int menuNumber, int parameterNumber)
        {
            SlotNumber = slotNumber;
            MenuNumber = menuNumber;
            ParameterNumber = parameterNumber;
            // Starts empty rather than null. Equals also treats a null FilterText as empty, so a
            // filter whose text is later set to null still equals a fresh one.
            FilterText = string.Empty;
        }

        public int SlotNumber { get; private set; }

        public int MenuNumber { get; private set; }

        public int ParameterNumber { get; private set; }

        public string FilterText { get; set; }

        public override bool Equals(object obj)
        {
            // Any IParameterFilter can compare equal, not only this class.
            var other = obj as IParameterFilter;
            return other != null
                   && other.SlotNumber == SlotNumber
                   && other.MenuNumber == MenuNumber
                   && other.ParameterNumber == ParameterNumber
                   && (other.FilterText ?? string.Empty) == (FilterText ?? string.Empty);
        }

        public override int GetHashCode()
        {
            // Slot is shifted 24 bits and menu 12 bits before the XOR. For example, slot 1, menu 2
            // and parameter 3 give 0x1000000 ^ 0x2000 ^ 3. FilterText is left out, so filters that
            // differ only by text share a hash and Equals tells them apart.
            return (SlotNumber << 24) ^ (MenuNumber << 12) ^ ParameterNumber;
        }
    }
}
