using FenveZa.Parameters.Values;
using FenveZa.Parameters;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The main parameter reference for a device which this device should access properties of the device's parameters
    /// </summary>
    public interface IDeviceParameterAccessor
    {
        /// <summary>Drive parameter with the specified menu and parameter number</summary>
        /// <param name="menuNumber">Menu Number</param>
        /// <param name="parameterNumber">Parameter number</param>
        /// <returns>IParameter Interface to the parameter</returns>
        IParameter this[int menuNumber, int parameterNumber] { get; }

        /// <summary>All the drive parameters</summary>
        IEnumerable<IParameter> Parameters { get; }
        /// <summary>
        /// Method form of the two-number indexer. The name overload also searches across all menus.
        /// </summary>
        IParameter Parameter(int menuNumber, int parameterNumber);
        /// <summary>
        /// Looks a parameter up by name instead of by menu and parameter number.
        /// </summary>
        IParameter Parameter(string parameterName);

        ///<summary>Searches for a drive parameter with the specified string and returns an IEnumerable list of parameter references as a result</summary>
        IEnumerable<IParameter> ParameterSearch(string searchString);
    }
}
