using FenveZa.Parameters.Internal;

namespace FenveZa.Parameters.Serializer
{
    /// <summary>
    /// What the menu type detection table and a menu's subpage say about one menu.
    /// </summary>
    internal class MenuInfo
    {
        public int MenuNumber { get; set; }

        public int SlotNumber { get; set; }

        public TableType TableType { get; set; }

        public SubArray RamSubArray { get; set; }

        /// <summary>
        /// One parameter table offset per drive mode (per option category for option-slot menus);
        /// null when the menu has no subpage.
        /// </summary>
        public ushort[] ParameterTableOffsets { get; set; }

        public bool Exists => ParameterTableOffsets != null;
    }
}
