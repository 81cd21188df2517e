/*
 * Creates parameter content models from an optional title, description and context help, with or
 * without a list of parameter models.
 */
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Models;
using System.Collections.Generic;

namespace RENLEZA.Aoi.Factories
{
    /// <summary>
    /// Builds content models holding a title, a description, the parameters shown and their help.
    /// </summary>
    public class ParameterContentModelFactory : IParameterContentModelFactory
    {
        public IParameterContentModel Build(string title = "", string description = "", IContextHelpModel contextHelp = null)
        {
            // This overload leaves Parameters unset and fills only the text fields and the help.
            return new ParameterContentModel { Title = title, Description = description, ContextHelp = contextHelp };
        }

        public IParameterContentModel Build(IEnumerable<IParameterModel> extendedParameterModels, string title = "", string description = "", IContextHelpModel contextHelp = null)
        {
            return new ParameterContentModel { Parameters = extendedParameterModels, Title = title, Description = description, ContextHelp = contextHelp };
        }
    }
}
