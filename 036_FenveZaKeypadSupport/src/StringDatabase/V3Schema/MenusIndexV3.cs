namespace FenveZa.KeypadSupport.StringDatabase.V3Schema
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Index of one mode's menus, keyed by menu number so each menu appears at most once; each
    /// entry points to the menu's parameter-name string table.
    /// </summary>
    internal class MenusIndexV3
    {
        private readonly Dictionary<byte, MenusIndexEntryV3> _menuIndexEntries = new Dictionary<byte, MenusIndexEntryV3>();

        public void AddMenuEntry(MenusIndexEntryV3 menuEntry)
        {
            if (menuEntry == null)
            {
                throw new ArgumentNullException("menuEntry");
            }

            if (this._menuIndexEntries.ContainsKey(menuEntry.MenuNumber))
            {
                throw new InvalidOperationException(string.Format("Menu {0} has already been added to this index", menuEntry.MenuNumber));
            }

            this._menuIndexEntries.Add(menuEntry.MenuNumber, menuEntry);
        }

        /// <summary>
        /// The string tables are written first; the index then holds one entry per menu number
        /// from 0 to the highest, missing menus getting a zero offset, as ModesIndexV3 does for
        /// modes.
        /// </summary>
        public virtual DatabaseOffset Write(IStringDatabaseWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            foreach (MenusIndexEntryV3 menuIndexEntry in this._menuIndexEntries.Values)
            {
                menuIndexEntry.OffsetToParameterNamesTable = menuIndexEntry.ParameterNamesStringTable.Write(writer);
            }

            DatabaseOffset offsetToStartOfIndex = new DatabaseOffset(writer.BaseStream.Position);

            List<byte> menuNumbers = new List<byte>(this._menuIndexEntries.Keys);
            menuNumbers.Sort();
            writer.Write(menuNumbers.Count > 0 ? (byte)(menuNumbers[menuNumbers.Count - 1] + 1) : (byte)0);
            writer.Write(menuNumbers.Count > 0 ? (byte)(this._menuIndexEntries[menuNumbers[0]].IdSize + writer.SizeOfOffsetValues) : (byte)0);

            DatabaseOffset emptyOffset = new DatabaseOffset(0);
            for (int menuNumber = 0; menuNumbers.Count > 0 && menuNumber <= menuNumbers[menuNumbers.Count - 1]; menuNumber++)
            {
                if (this._menuIndexEntries.ContainsKey((byte)menuNumber))
                {
                    this._menuIndexEntries[(byte)menuNumber].Write(writer);
                }
                else
                {
                    emptyOffset.Write(writer);
                }
            }

            return offsetToStartOfIndex;
        }
    }
}
