/*
 * Adapts a single IMenu to the IParameters interface, so code that expects a full parameter set
 * can work against one menu. Every collection property yields a one-element sequence for that
 * menu. Lookups by menu number or name return null unless they match the wrapped menu. Lookups by
 * parameter name and by search text go straight to the menu. The explicit indexers route through
 * the same Menu and Parameter methods.
 */
using System.Collections.Generic;
using FenveZa.Common.Utils.General;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    internal partial class MenuParametersWrapper : IParameters
    {
        private readonly IMenu _menu;

        public MenuParametersWrapper(IMenu menu)
        {
            // The wrapper has no meaning without a menu, so a null menu is rejected at
            // construction and every member can use _menu without checks.
            Requires.NotNull(menu, nameof(menu));
            _menu = menu;
        }

        public event RequestValuesEvent RequestValuesComplete;
        public IEnumerable<IMenu> Menus
        {
            get
            {
                // Each read allocates a new one-element array.
                return new[] { _menu };
            }
        }

        public IEnumerable<IParameter> Parameters => _menu.Parameters;

        public IEnumerable<int> MenuNumbers
        {
            get
            {
                return new[] { _menu.Number };
            }
        }

        public IEnumerable<string> MenuNames
        {
            get
            {
                return new[] { _menu.Name };
            }
        }

        IParameter IDeviceParameterAccessor.this[int menuNumber, int parameterNumber]
        {
            get { return Parameter(menuNumber, parameterNumber); }
        }

        IMenu IMenuAccessor.this[int menuNumber]
        {
            get { return Menu(menuNumber); }
        }

        IMenu IMenuAccessor.this[string menuName]
        {
            get { return Menu(menuName); }
        }

        /// <summary>
        /// A request for another menu number yields null rather than an exception. Example:
        /// Parameter(5, 3) on menu 4 returns null, while Parameter(4, 3) asks menu 4 for parameter
        /// 3.
        /// </summary>
        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            if (_menu.Number != menuNumber)
                return null;

            return _menu.Parameter(parameterNumber);

        }

        /// <summary>
        /// Name lookups are not filtered by menu, because only the one menu is searched.
        /// </summary>
        public IParameter Parameter(string parameterName)
        {
            return _menu.Parameter(parameterName);
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return _menu.ParameterSearch(searchString);
        }

        public IMenu Menu(int menuNumber)
        {
            if (_menu.Number != menuNumber)
                return null;

            return _menu;
        }

        public IMenu Menu(string menuName)
        {
            // The != operator on strings compares ordinally and case-sensitively, so "Safety" and
            // "safety" do not match.
            if (_menu.Name != menuName)
                return null;

            return _menu;
        }
    }
}
