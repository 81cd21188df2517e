/*
 * Looks up menus by number or by name, each through an indexer or a Menu method, and lists all
 * numbers, names and menus.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Menus
{
    public interface IMenuAccessor
    {
        IEnumerable<int> MenuNumbers { get; }

        IMenu this[int menuNumber] { get; }
        IEnumerable<string> MenuNames { get; }

        IMenu this[string menuName] { get; }

        IEnumerable<IMenu> Menus { get; }

        IMenu Menu(int menuNumber);
        IMenu Menu(string menuName);
    }
}
