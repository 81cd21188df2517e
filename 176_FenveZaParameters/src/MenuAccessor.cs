using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Menus;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A helper for accessing menus.  Not required for many applications.
    /// </summary>
    public class MenuAccessor : IMenuAccessor
    {
        /// <summary> Private dictionary containing the menus </summary>
        private Dictionary<int, Menu> _menus;

        /// <summary>
        /// A constructor which handles packing the menus
        /// </summary>
        /// <param name="parameters">
        /// An enumeration of parameters to be used for handling the menus, needs to be in menu and then parameter order
        /// </param>
        public MenuAccessor(IEnumerable<IParameter> parameters)
        {
            // Requery builds the dictionary, and every other member reads _menus, so it must run
            // here.
            Requery(parameters);
        }

        /// <summary>
        /// The collection of menus
        /// </summary>
        public IEnumerable<IMenu> Menus => _menus.Values;

        /// <summary>
        /// The collection of menu names
        /// </summary>
        public IEnumerable<string> MenuNames => Menus.Select(m => m.Name).ToList();

        /// <summary>
        /// The collection of menu numbers
        /// </summary>
        public IEnumerable<int> MenuNumbers => Menus.Select(m => m.Number).ToList();

        /// <summary>
        /// Indexer for menus, string based index
        /// </summary>
        /// <param name="menuName">menuName (<see cref="string"/>)</param>
        /// <returns>(<see cref="IMenu"/>)</returns>
        public IMenu this[string menuName] => Menu(menuName);

        /// <summary>
        /// Indexer for menus, integer based index
        /// </summary>
        /// <param name="menuNumber">menuNumber (<see cref="int"/>)</param>
        /// <returns>(<see cref="IMenu"/>)</returns>
        public IMenu this[int menuNumber] => Menu(menuNumber);

        /// <summary>
        /// An existing menu is returned as is and the passed list is ignored. A null list gives a
        /// new menu an empty one.
        /// </summary>
        internal Menu GetOrCreateMenu(int menuNumber, List<IParameter> parameters = null)
        {
            if (!_menus.TryGetValue(menuNumber, out Menu menu))
            {
                menu = new Menu(menuNumber, parameters ?? new List<IParameter>());
                _menus.Add(menuNumber, menu);
            }

            return menu;
        }

        /// <summary> Take an enumeration of parameters and break them into their respective menus </summary>
        /// <param name="parameters">parameters (<see cref="IEnumerable{IParameter}"/>)</param>
        public void Requery(IEnumerable<IParameter> parameters)
        {
            // Menu numbers must differ from this sentinel so the first parameter takes the lookup
            // branch while menu is still null.
            var lastMenuNumber = -999;
            Menu menu = null;

            // A fresh dictionary each call, so Requery replaces all menus rather than merging into
            // them.
            _menus = new Dictionary<int, Menu>(capacity: 100);

            foreach (var parameter in parameters)
            {
                var menuNumber = parameter.MenuNumber;
                // Consecutive parameters of one menu skip the lookup. Out-of-order input still
                // lands in the right menu through TryGetValue.
                if (menuNumber == lastMenuNumber)
                {
                    menu.AddParameter(parameter);
                }
                else
                {
                    if (!_menus.TryGetValue(menuNumber, out menu))
                    {
                        // The menu is built from the ParentMenu of the first parameter seen with
                        // that number. Later parameters' ParentMenu is not used.
                        menu = new Menu(menuNumber, parameter.ParentMenu);
                        _menus.Add(menuNumber, menu);
                    }
                    lastMenuNumber = menuNumber;
                    menu.AddParameter(parameter);
                }
            }
            foreach (var kvp in _menus)
            {
                // Runs only after every parameter is added, so each accessor covers the complete
                // menu.
                kvp.Value.CreateParameterAccessor();
            }
        }

        /// <summary> Return a menu by its menu number </summary>
        /// <param name="menuNumber">menuNumber (<see cref="int"/>)</param>
        /// <returns>(<see cref="IMenu"/>)</returns>
        public IMenu Menu(int menuNumber)
        {
            if (!_menus.ContainsKey(menuNumber))
            {
                return null;
            }

            return _menus[menuNumber];
        }

        /// <summary> Return a menu by its menu name </summary>
        /// <param name="menuName">menuName (<see cref="string"/>)</param>
        /// <returns>(<see cref="IMenu"/>)</returns>
        public IMenu Menu(string menuName)
        {
            // This is an exact, case-sensitive match on Name. It returns null if nothing matches
            // and the first in dictionary order if several do.
            return Menus.FirstOrDefault(m => m.Name == menuName);
        }

        /// <summary> Return a list of menus by its menu name </summary>
        /// <param name="searchString">searchString (<see cref="string"/>)</param>
        /// <returns>(<see cref="IEnumerable{IMenu}"/>)</returns>
        public IEnumerable<IMenu> MenuSearch(string searchString)
        {
            return Menus.Where(m => m.Name.Contains(searchString));
        }
    }
}
