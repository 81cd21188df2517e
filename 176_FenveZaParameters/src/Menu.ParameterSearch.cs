using System.Collections.Generic;

namespace FenveZa.Parameters
{
    public partial class Menu
    {
        /// <summary>
        /// Searches this menu's parameters by name, as the menu's parameter accessor does.
        /// </summary>
        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return _parAccessor.ParameterSearch(searchString);
        }
    }
}
