/*
 * Declares a factory that groups a set of I/O parameter models into one content model, with an
 * optional title, description and context help.
 */
using System.Collections.Generic;

using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.Io;

namespace RENLEZA.Aoi.Factories {
    public interface IIoParameterContentModelFactory {
        IIoParameterContentModel Build(IEnumerable<IIoParameterModel> ioParameterModels, string title = "",
            string description = "", IContextHelpModel contextHelp = null);
    }
}
