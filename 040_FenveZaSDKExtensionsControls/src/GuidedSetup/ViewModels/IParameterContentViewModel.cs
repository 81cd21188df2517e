/*
 * Titled, described group of parameter view models, carrying a help id from IContextHelpViewer.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels
{
    using System.Collections.Generic;
    using ContextHelp;

    public interface IParameterContentViewModel : IContextHelpViewer
    {
        string Title { get; }
        string Description { get; }
        IEnumerable<IParameterViewModel> Parameters { get; }
    }
}
