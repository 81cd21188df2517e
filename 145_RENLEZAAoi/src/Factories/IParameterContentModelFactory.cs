/*
 * Declares a factory that builds a parameter content model, either with no parameter models or
 * around given ones, with optional title, description and context help.
 */
using System.Collections.Generic;

using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Factories
{
    public interface IParameterContentModelFactory {
        /// <summary>
        /// Builds content that holds no parameter models.
        /// </summary>
        IParameterContentModel Build(string title = "", string description = "",
            IContextHelpModel contextHelp = null);

        IParameterContentModel Build(IEnumerable<IParameterModel> extendedParameterModels, string title = "", string description = "",
            IContextHelpModel contextHelp = null);
    }
}
