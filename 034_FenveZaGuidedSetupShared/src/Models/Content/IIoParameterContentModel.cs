/*
 * Read-only content for I/O: title, description, a modifiable list of I/O parameter models, and
 * context help.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    public interface IIoParameterContentModel
    {
        string Title { get; }

        string Description { get; }

        IList<IIoParameterModel> IoParameters { get; }

        IContextHelpModel ContextHelp { get; }
    }
}
