/*
 * Builds a read-only content page listing parameter information entries from values set on its
 * nested Builder. Unlike the other content view models, it takes HelpId as a finished string and
 * does not build it from a prefix and an id. This class is not sealed.
 */
using System.Collections.Generic;


namespace RENLEZA.Aoi.ViewModels.Content.ParameterInformation
{
    public class ParameterInformationContentViewModel : IParameterInformationContentViewModel
    {
        private ParameterInformationContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            // The sequence is kept by reference rather than copied.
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
