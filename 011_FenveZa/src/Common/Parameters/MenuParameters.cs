using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Utils.General;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;


namespace FenveZa.Common.Parameters
{
    /// <summary>
    /// Represents a set of parameters and values for a menu on a drive.
    /// </summary>
    public partial class MenuParameters : IParameters, IDeviceParameterAccessor, IMenuAccessor, IParameterBlockValues
    {
        /// <summary>
        /// Only this one menu is held. Every lookup goes to it.
        /// </summary>
        private readonly IMenu _menu;

        /// <summary>
        /// Create an instance of <see cref="MenuParameters"/> from a menu
        /// object.
        /// </summary>
        /// <param name="menu">The menu class instance from which we will create an instance of this class.</param>
        public MenuParameters(IMenu menu)
        {
            Requires.NotNull(menu, "menu");
            _menu = menu;
        }

        /// <summary>
        /// Provides access to the parameters in this collection via an indexer.
        /// Returns null if the parameter is not found.
        /// </summary>
        public IParameter this[int menuNumber, int parameterNumber]
        {
            // menuNumber is not checked, so any menu number reads from this one menu.
            get { return _menu[parameterNumber]; }
        }

        public IEnumerable<IParameter> Parameters
        {
            get { return _menu.Parameters; }
        }

        public IEnumerable<int> MenuNumbers
        {
            get { return new[] { _menu.Number }; }
        }

        public IEnumerable<string> MenuNames { get; }

        public IEnumerable<IMenu> Menus { get; }

        public IMenu Menu(int menuNumber)
        {
            // Any other number gives null.
            return menuNumber == _menu.Number ? _menu : null;
        }

        public IMenu Menu(string menuName)
        {
            // The match is exact and case-sensitive.
            return menuName == _menu.Name ? _menu : null;
        }

        /// <summary>
        /// Handlers are discarded, so subscribing has no effect and none is ever called.
        /// </summary>
        public event RequestValuesEvent RequestValuesComplete
        {
            add { }
            remove { }
        }
    }
}
