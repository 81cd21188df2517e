using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Parameters
{
    /// <summary> Standard Parameter Accessor </summary>
    public class ParameterAccessor : IDeviceParameterAccessor
    {
        private readonly IEnumerable<IParameter> _parameters;

        /// <summary> The constructor creates the parameter accessor </summary>
        /// <param name="pars">The list of parameters being stored</param>
        public ParameterAccessor(IEnumerable<IParameter> pars)
        {
            // The sequence is kept as given, so each lookup enumerates it again and a lazy
            // sequence is re-run on every call.
            _parameters = pars;
        }

        /// <summary>
        /// The list of parameters
        /// </summary>
        public IEnumerable<IParameter> Parameters => _parameters;

        /// <summary> Indexer into the parameters by integer menu and parameter </summary>
        /// <param name="menuNumber">menuNumber (<see cref="int"/>)</param>
        /// <param name="parameterNumber">parameterNumber (<see cref="int"/>)</param>
        /// <returns>(<see cref="IParameter"/>)</returns>
        public IParameter this[int menuNumber, int parameterNumber] => Parameter(menuNumber, parameterNumber);

        /// <summary> Indexer into the parameters by string menu name and parameter name </summary>
        /// <param name="menuName">menuName (<see cref="string"/>)</param>
        /// <param name="parameterName">parameterName (<see cref="string"/>)</param>
        /// <returns>(<see cref="IParameter"/>)</returns>
        public IParameter this[string menuName, string parameterName] => Parameter(menuName, parameterName);

        /// <summary> Method to find a parameter using a menu number and parameter number </summary>
        /// <param name="menuNumber">menuNumber (<see cref="int"/>)</param>
        /// <param name="parameterNumber">parameterNumber (<see cref="int"/>)</param>
        /// <returns>(<see cref="IParameter"/>)</returns>
        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            // This is a linear scan: with duplicate numbers the first match wins, and it returns
            // null when none matches.
            return Parameters.FirstOrDefault(p => p.MenuNumber == menuNumber && p.Number == parameterNumber);
        }

        /// <summary> Method to find a parameter using a menu name and parameter name </summary>
        /// <param name="menuName">menuName (<see cref="string"/>)</param>
        /// <param name="parameterName">parameterName (<see cref="string"/>)</param>
        /// <returns>(<see cref="IParameter"/>)</returns>
        public IParameter Parameter(string menuName, string parameterName)
        {
            // Every parameter scanned before a match needs a ParentMenu, or this throws
            // NullReferenceException.
            return Parameters.FirstOrDefault(p => p.ParentMenu.Name == menuName && p.Name == parameterName);
        }

        /// <summary> Method to find a parameter using its name </summary>
        /// <param name="parameterName">parameterName (<see cref="string"/>)</param>
        /// <returns>(<see cref="IParameter"/>)</returns>
        public IParameter Parameter(string parameterName)
        {
            // The menu is ignored here, so a name used in several menus returns the earliest one
            // in the sequence.
            return Parameters.FirstOrDefault(p => p.Name == parameterName);
        }

        /// <summary> Method to search for a parameter containing a particular name </summary>
        /// <param name="searchString">searchString (<see cref="string"/>)</param>
        /// <returns>(<see cref="IEnumerable{IParameter}"/>)</returns>
        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            // The search is deferred and case-sensitive. An empty string matches every parameter,
            // and a null one throws ArgumentNullException once enumerated.
            return Parameters.Where(p => p.Name.Contains(searchString));
        }
    }
}
