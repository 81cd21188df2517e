using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="IEnumerable{parameterModel}"/>.
    /// </summary>
    public static class ParameterModelEnumerableExtensions
    {
        /// <summary>
        /// Extension method to retrieve the parameterModel which has a the target parameter with the
        /// same name as the given name. Returns null if not found.
        /// </summary>
        /// <param name="parameters">The object whose set of parameters will be searched.</param>
        /// <param name="name">The name of the parameterModel to find.</param>
        /// <typeparam name="T">Any type, which will be converted to string and searched.</typeparam>
        /// <returns>The <see cref="IParameterModel"/> whose target parameter name matches the given name.</returns>
        internal static IParameterModel GetParameter<T>(this IEnumerable<IParameterModel> parameters, T name)
            where T : Enum
        {
            // Matches the model's own Name, ignoring case. A null sequence or no match gives null.
            // More than one match throws InvalidOperationException.
            return parameters?.SingleOrDefault(x => string.Equals(x.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
