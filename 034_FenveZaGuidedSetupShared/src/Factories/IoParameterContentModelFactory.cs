/*
 * Turns I/O parameter models, with an optional title, description and context help, into one
 * content model by filling a builder and building it.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public class IoParameterContentModelFactory : IIoParameterContentModelFactory
    {
        public IIoParameterContentModel Build(
            IEnumerable<IIoParameterModel> ioParameterModels,
            string title = "",
            string description = "",
            IContextHelpModel contextHelp = null)
        {
            // ToList enumerates the source once, when the model is built; a null sequence throws
            // here.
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
