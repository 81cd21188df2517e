/*
 * Holds a titled and described list of I/O parameter models, together with context help.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Models.Content
{
    public interface IIoParameterContentModel
    {
        string Title { get; }
        string Description { get; }
        IList<IIoParameterModel> IoParameters { get; }
        IContextHelpModel ContextHelp { get; }
    }
}
