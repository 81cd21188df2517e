/*
 * An immutable block of IO parameter view models with a title and description, created only
 * through Builder.Build because the constructor is private. The constructor works out the help id
 * from the builder's context help model rather than taking it directly.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public sealed class IoParameterContentViewModel : IIoParameterContentViewModel
    {
        private IoParameterContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            IoParameters = builder.IoParameters;
            var contextHelp = builder.ContextHelp;
            // When a prefix exists, it is joined to the id with an underscore, so prefix "X" and
            // id "Y" give "X_Y". With an empty or null prefix the bare id is used. A null
            // ContextHelp gives a null HelpId.
            HelpId = string.IsNullOrEmpty(contextHelp?.ContextHelpPrefix)
                ? contextHelp?.ContextHelpId
                : contextHelp?.ContextHelpPrefix + "_" + contextHelp?.ContextHelpId;
        }

        public string Title { get; }

        public string Description { get; }

        public IList<IIoParameterViewModel> IoParameters { get; }

        public string HelpId { get; }

        public class Builder
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public IList<IIoParameterViewModel> IoParameters { get; set; }

            public IContextHelpModel ContextHelp { get; set; }

            public IoParameterContentViewModel Build()
            {
                return new IoParameterContentViewModel(this);
            }
        }
    }
}
