/*
 * Holds a fixed set of I/O parameter view-models with a title and description, built only through
 * the nested Builder because the constructor is private, and exposes a context-help id composed
 * from the builder's help model.
 */
using System.Collections.Generic;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.ViewModels.Io;

namespace RENLEZA.Aoi.ViewModels.Content
{
    public sealed class IoParameterContentViewModel : IIoParameterContentViewModel, IContextHelpViewer
    {
        private IoParameterContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            IoParameters = builder.IoParameters;


            var contextHelp = builder.ContextHelp;
            // With no prefix the id is the bare ContextHelpId, which is null when ContextHelp is
            // null; otherwise prefix and id are joined with an underscore, e.g. prefix "Io" and id
            // "Out" give "Io_Out".
            HelpId = string.IsNullOrEmpty(contextHelp?.ContextHelpPrefix) ? contextHelp?.ContextHelpId : contextHelp.ContextHelpPrefix + "_" + contextHelp.ContextHelpId;
        }

        public string Title { get; }

        public string Description { get; }

        public IList<IIoParameterViewModel> IoParameters { get; }

        public string HelpId { get; }

        #region Builder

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

        #endregion
    }
}
