using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Parameter;

namespace RENLEZA.Aoi.ExtensionMethods
{
    /// <summary>
    /// Extension methods for <see cref="IEnumerable{parameterViewModel}"/>.
    /// </summary>
    public static class ParameterContentViewModelExtensions
    {
        /// <summary>
        /// Extension method to retrieve the viewModel which has a the target parameter with the
        /// same name as the given name. Returns null if not found.
        /// </summary>
        /// <param name="viewModel">The object whose set of parameters will be searched.</param>
        /// <param name="name">The name of the parameterModel to find.</param>
        /// <typeparam name="T">Any type, which will be converted to string and searched.</typeparam>
        /// <returns>The <see cref="IParameterViewModel"/> whose target parameter name matches the given name.</returns>
        internal static IParameterViewModel GetParameterViewModel<T>(this IParameterContentViewModel viewModel, T name)
            where T : Enum
        {
            // Searches the view model's Parameters by Name, ignoring case. A null Parameters list
            // or no match gives null, and two matches throw InvalidOperationException. The view
            // model itself must not be null.
            return viewModel.Parameters?.SingleOrDefault(x => string.Equals(x.Name, name.ToString(), StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
