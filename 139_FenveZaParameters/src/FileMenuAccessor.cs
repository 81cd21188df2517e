/*
 * Groups a flat sequence of parameters into FileMenu objects keyed by menu number and answers menu
 * lookups by number or name. Requery rebuilds the whole dictionary: each parameter goes to the
 * menu matching its MenuNumber, and the first time a number is seen a new menu is made that copies
 * caption and identity from that parameter's ParentMenu. Each menu's parameter accessor is built
 * only once all parameters are placed. Name lookups scan the menus for an exact Name match and
 * turn a miss into -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Exceptions;
using FenveZa.Menus;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Provides access to menu objects of a parameter file
    /// </summary>
    public class FileMenuAccessor : IMenuAccessor
    {
        /// <summary>
        /// Keyed by menu number; replaced by a fresh dictionary on each Requery, so menus from an
        /// earlier query are not reused.
        /// </summary>
        Dictionary<int, FileMenu> _menus;


        public FileMenuAccessor(IEnumerable<IParameter> parameters)
        {
            Requery(parameters);
        }

        #region IDeviceMenuAccessor Members

        public IEnumerable<IMenu> Menus
        {
            get {
                // Copies the menus into a new list so callers cannot add to or remove from the
                // dictionary.
                var menulist = _menus.Select(m => m.Value);
                List<IMenu> mylist = new List<IMenu>();
                foreach (FileMenu fm in menulist)
                {
                    mylist.Add(fm);
                }
                return mylist;
            }
        }

        public void Requery(IEnumerable<IParameter> pars)
        {
            // Remembers the previous parameter's menu number so runs of parameters in the same
            // menu skip the dictionary lookup.
            int lastMenuNumber = -999;
            FileMenu currentMenu = null;
            _menus = new Dictionary<int, FileMenu>(100);
            foreach (IParameter p in pars)
            {
                int menuNumber = p.MenuNumber;
                if (menuNumber == lastMenuNumber)
                {
                    currentMenu.AddParameter(p);
                }
                else
                {
                    // A number seen before but not just now, as in the sequence 1, 1, 2, 1, finds
                    // the existing menu, so menu 1 ends with three parameters in input order and
                    // menu 2 with one.
                    if (!_menus.TryGetValue(menuNumber, out currentMenu))
                    {
                        currentMenu = new FileMenu(menuNumber, p.ParentMenu);
                        _menus.Add(menuNumber, currentMenu);
                    }
                    lastMenuNumber = menuNumber;
                    currentMenu.AddParameter(p);
                    
                }
            }
            // Done after the loop so each accessor is built once the menu's list is complete.
            foreach (var m in _menus)
            {
                m.Value.CreateParameterAccessor();
            }
        }

        /// <summary>
        /// Returns the menu with this number, or adds one built on the given list, which is kept
        /// rather than copied; a null list becomes a new empty one. An existing menu ignores the
        /// list passed in.
        /// </summary>
        internal FileMenu GetOrCreateMenu(int menuNumber, List<IParameter> parameters = null)
        {
            FileMenu lastMenu;
            if (!_menus.TryGetValue(menuNumber, out lastMenu))
            {
                lastMenu = new FileMenu(menuNumber, parameters ?? new List<IParameter>());
                _menus.Add(menuNumber, lastMenu);
            }
            return lastMenu;
        }

        private int LookupMenuNumber(string menu)
        {
            var mnums = from m in this.Menus
                        where m.Name == menu
                        select m;
            // A miss becomes -1 through a throwaway menu numbered -1, and Menu(string) treats -1
            // as not found.
            var menuNum = mnums.FirstOrDefault() ?? new FileMenu(-1);
            return menuNum.Number;

        }
        
        #endregion


        #region IDeviceMenuAccessor Members


        public IMenu Menu(string menuName)
        {
            var menuNumber = LookupMenuNumber(menuName);
            if (menuNumber == -1) return null;
            return Menu(menuNumber);
        }

        public IMenu Menu(int menuNumber)
        {
            // Unknown numbers give null rather than an exception.
            if (!_menus.ContainsKey(menuNumber)) return null;
            return _menus[menuNumber];
        }

        /// <summary>
        /// These are names, which lookup by name compares against.
        /// </summary>
        public IEnumerable<string> MenuNames
        {
            get
            {
                List<string> captions = new List<string>();
                foreach (var m in _menus)
                {
                    captions.Add(m.Value.Name);
                }
                return captions;
            }
        }

        public IEnumerable<int> MenuNumbers
        {
            get
            {
                List<int> numbers = new List<int>();
                foreach (var m in _menus)
                {
                    numbers.Add(m.Value.Number);
                }
                return numbers;
            }
        }

        public IMenu this[string menuName]
        {
            get {
                LookupMenuNumber(menuName);
                return _menus[LookupMenuNumber(menuName)];
            }
        }

        public IMenu this[int menuNumber]
        {
            get {
                if (!_menus.ContainsKey(menuNumber)) return null;
                return _menus[menuNumber];
            }
        }

        public IEnumerable<IMenu> MenuSearch(string searchString)
        {
            throw new NotImplementedException();
        }

        #endregion

    }

}
