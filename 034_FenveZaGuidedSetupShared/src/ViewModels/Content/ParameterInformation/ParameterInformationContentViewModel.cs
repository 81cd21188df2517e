/*
 * A read-only block that lists parameter information entries under a title and description, with a
 * help id. It is copied from a Builder whose Build method is the only way in, since the
 * constructor is private.
 */
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation
{
    public class ParameterInformationContentViewModel : IParameterInformationContentViewModel
    {
        private ParameterInformationContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            // The sequence reference is taken as given, so the builder's caller owns it, and a
            // null value passes through unchanged.
            Parameters = builder.Parameters;
            HelpId = builder.HelpId;
        }

        public string Title { get; }

        public string Description { get; }

        public IEnumerable<IParameterInformationViewModel> Parameters { get; }

        public string HelpId { get; }

        public class Builder
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public IEnumerable<IParameterInformationViewModel> Parameters { get; set; }

            public string HelpId { get; set; }

            public IParameterInformationContentViewModel Build()
            {
                return new ParameterInformationContentViewModel(this);
            }
        }
    }
}
