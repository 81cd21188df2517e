/*
 * Factory contract that wraps a sequence of I/O parameter models into one content model. When not
 * given, the title and description default to empty strings and the context help to null.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public interface IIoParameterContentModelFactory
    {
        IIoParameterContentModel Build(
            IEnumerable<IIoParameterModel> ioParameterModels,
            string title = "",
            string description = "",
            IContextHelpModel contextHelp = null);
    }
}
