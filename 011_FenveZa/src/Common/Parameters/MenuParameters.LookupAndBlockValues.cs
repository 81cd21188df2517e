/*
 * Completes the menu-parameter wrapper's lookup and block-value members by forwarding each call to
 * the held _menu, or to the Menu lookups and the two-number indexer. Results, nulls and failures
 * are therefore those of the menu.
 */
using System.Collections.Generic;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Common.Parameters
{
    /// <summary>
    /// The remaining accessor and block value members; like the indexer, each goes to the one
    /// menu held.
    /// </summary>
    public partial class MenuParameters
    {
        public IMenu this[int menuNumber] => this.Menu(menuNumber);

        public IMenu this[string menuName] => this.Menu(menuName);

        /// <summary>
        /// Goes through the two-number indexer rather than calling _menu directly.
        /// </summary>
        public IParameter Parameter(int menuNumber, int parameterNumber) => this[menuNumber, parameterNumber];

        public IParameter Parameter(string parameterName) => _menu.Parameter(parameterName);

        public IEnumerable<IParameter> ParameterSearch(string searchString) => _menu.ParameterSearch(searchString);

        /// <summary>
        /// The status list from the write comes back unchanged from the menu.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues) => _menu.SetValues(parametersAndValues);

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters) => _menu.GetValues(parameters);

        public bool RequestValues(IEnumerable<IParameter> parameters) => _menu.RequestValues(parameters);
    }
}
