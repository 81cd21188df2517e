/*
 * Pairs a diagram image with the point parameters placed on it. One is made by filling the nested
 * Builder and calling Build, which hands the builder to the constructor.
 */
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public class DiagramContentViewModel : IDiagramContentViewModel
    {
        public DiagramContentViewModel(Builder builder)
        {
            Image = builder.Image;
            // The sequence reference is kept as given, not copied, so later changes to the source
            // are seen by readers.
            Parameters = builder.Parameters;
        }

        public IImageContentViewModel Image { get; }

        public IEnumerable<IPointParameterContentViewModel> Parameters { get; }

        public class Builder
        {
            public IImageContentViewModel Image { get; set; }

            public IEnumerable<IPointParameterContentViewModel> Parameters { get; set; }

            public IDiagramContentViewModel Build()
            {
                return new DiagramContentViewModel(this);
            }
        }
    }
}
