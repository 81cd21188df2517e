using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Interface for a collection of drive parameters. Supports indexers by
    /// 1. name
    /// 2. internal storage index (MenuActual)
    /// </summary>
    public interface IMenuParameterAccessor
    {
        /// <summary>
        /// Parameter names from a principal drive menu, which this device should access properties of the menu parameters
        /// </summary>
        /// <returns>All the parameter names within a principal</returns>
        IEnumerable<string> ParameterNames { get; }

        /// <summary>
        /// Parameter numbers from a principal drive menu, which this device should access properties of the menu parameters
        /// </summary>
        /// <returns>All the parameter numbers within a principal</returns>
        IEnumerable<int> ParameterNumbers { get; }

        /// <summary>Drive parameter with the specified parameter number</summary>
        /// <param name="parameterNumber">Parameter number</param>
        /// <returns>IParameter Interface to the parameter</returns>
        IParameter this[int parameterNumber] {get;}

        /// <summary>Drive parameter with the specified parameter name</summary>
        /// <param name="parameterName">Parameter Name</param>
        /// <returns>IParameter Interface to the parameter</returns>
        IParameter this[string parameterName] { get; }

        /// <summary>All the parameters within a Menu</summary>
        IEnumerable<IParameter> Parameters { get; }
        /// <summary>
        /// Method forms of the name and number indexers, which return the same parameters those
        /// indexers do.
        /// </summary>
        IParameter Parameter(string parameterName);
        /// <summary>
        /// Takes a parameter number within this menu rather than a menu and parameter pair.
        /// </summary>
        IParameter Parameter(int parameterNumber);

        ///<summary>
        ///Searches for a drive parameter with the specified string and returns
        ///an IEnumerable list of parameter references as a result
        ///</summary>
        ///<param name="searchString">
        ///String containing the seach criteria using asterisks as wildcards.
        ///For example, "Cur*" will search for all parameters with names beginning
        ///with the sequence "Cur".
        ///</param>
        ///<returns>
        ///The parameters matching the search string.
        ///</returns>
        IEnumerable<IParameter> ParameterSearch(string searchString);
    }
}
