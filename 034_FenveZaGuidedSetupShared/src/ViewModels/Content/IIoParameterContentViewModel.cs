/*
 * Groups a titled, described list of I/O parameter view models into one content block that also
 * serves as context help viewer.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public interface IIoParameterContentViewModel : IContextHelpViewer
    {
        string Title { get; }
        string Description { get; }
        IList<IIoParameterViewModel> IoParameters { get; }
    }
}
