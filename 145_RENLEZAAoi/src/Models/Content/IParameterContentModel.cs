/*
 * Holds a titled and described set of parameter models, together with context help.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.ContextHelp;

namespace RENLEZA.Aoi.Models.Content
{
    public interface IParameterContentModel
    {
        string Title { get; set; }
        string Description { get; set; }
        IEnumerable<IParameterModel> Parameters { get; set; }
        IContextHelpModel ContextHelp { get; set; }
    }
}
