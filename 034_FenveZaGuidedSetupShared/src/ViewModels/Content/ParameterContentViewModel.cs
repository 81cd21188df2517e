/*
 * Holds the read-only content of a setup page that shows a list of parameters: a title, a
 * description, the parameter view models and the context help id. Everything is copied once from
 * the nested Builder, whose Build is the only way to create one.
 */
using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public sealed class ParameterContentViewModel : IParameterContentViewModel, IContextHelpViewer
    {
        private ParameterContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            Parameters = builder.Parameters;
            var contextHelp = builder.ContextHelp;
            // The help id is the prefix, an underscore and the id when a prefix is set, else the
            // id alone.
            HelpId = string.IsNullOrEmpty(contextHelp?.ContextHelpPrefix)
                ? contextHelp?.ContextHelpId
                : contextHelp.ContextHelpPrefix + "_" + contextHelp.ContextHelpId;
        }

        public string Title { get; }

        public string Description { get; }

        public IEnumerable<IParameterViewModel> Parameters { get;  }

        public string HelpId { get; }

        public class Builder
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public IEnumerable<IParameterViewModel> Parameters { get; set; }

            public IContextHelpModel ContextHelp { get; set; }

            public IParameterContentViewModel Build()
            {
                return new ParameterContentViewModel(this);
            }
        }
    }
}
