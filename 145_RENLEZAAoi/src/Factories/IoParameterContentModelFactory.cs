/*
 * Wraps a sequence of I/O parameter models, with an optional title, description and context help,
 * into a content model through its builder; the sequence is copied to a list, so it is enumerated
 * once at build time.
 */
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.ContextHelp;
using System.Collections.Generic;
using System.Linq;

namespace RENLEZA.Aoi.Factories
{
    public class IoParameterContentModelFactory : IIoParameterContentModelFactory
    {
        public IIoParameterContentModel Build(
            IEnumerable<IIoParameterModel> ioParameterModels,
            string title = "",
            string description = "",
            IContextHelpModel contextHelp = null)
        {
            return new IoParameterContentModel.Builder
            {
                IoParameters = ioParameterModels.ToList(),
                Title = title,
                Description = description,
                ContextHelp = contextHelp,
            }.Build();
        }
    }
}
