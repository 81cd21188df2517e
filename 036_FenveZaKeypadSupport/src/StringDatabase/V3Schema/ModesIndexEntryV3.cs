/*
 * Holds one mode variation: its mode number, the menus index for that mode, and where that menus
 * index was written. ModesIndexV3.Write fills OffsetToMenusIndex first, then calls Write, which
 * records the start position and emits only that offset.
 */
namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;

    internal class ModesIndexEntryV3
    {
        public ModesIndexEntryV3()
        {
            this.MenusIndex = new MenusIndexV3();
        }

        public MenusIndexV3 MenusIndex { get; set; }

        public byte ModeNumber { get; set; }

        public DatabaseOffset OffsetToMenusIndex { get; set; }

        /// <summary>
        /// Base entries carry no id bytes. ModesIndexV3 adds this to the offset width to get the
        /// entry size it writes.
        /// </summary>
        public virtual byte IdSize
        {
            get
            {
                return 0;
            }
        }

        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            DatabaseOffset offsetToStartOfEntry = new DatabaseOffset(writer.BaseStream.Position);
            this.OffsetToMenusIndex.Write(writer);
            return offsetToStartOfEntry;
        }
    }
}
