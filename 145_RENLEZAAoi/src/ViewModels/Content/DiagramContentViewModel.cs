using System.Collections.Generic;

namespace RENLEZA.Aoi.ViewModels.Content
{
    /// <summary>
    /// DiagramContentViewModel
    /// </summary>
    public class DiagramContentViewModel : IDiagramContentViewModel
    {
        #region Constructors

        /// <summary>
        /// DiagramContentViewModel constructor.
        /// </summary>
        /// <param name="builder"><see cref="DiagramContentViewModel.Builder"/></param>
        public DiagramContentViewModel(Builder builder)
        {
            // Both values come from the builder as they are, with no null check, so a builder that
            // was never filled in gives null Image and Parameters.
            Image = builder.Image;
            Parameters = builder.Parameters;
        }

        #endregion

        #region GUI Properties

        /// <summary>
        /// <see cref="IImageContentViewModel"/>
        /// </summary>
        public IImageContentViewModel Image { get; }

        /// <summary>
        /// <see cref="IPointParameterContentViewModel"/>
        /// </summary>
        public IEnumerable<IPointParameterContentViewModel> Parameters { get; }

        #endregion

        #region Builder

        /// <summary>
        /// Factory class to create a <see cref="DiagramContentViewModel"/>.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// <see cref="IImageContentViewModel"/>
            /// </summary>
            public IImageContentViewModel Image { get; set; }

            /// <summary>
            /// <see cref="IPointParameterContentViewModel"/>
            /// </summary>
            public IEnumerable<IPointParameterContentViewModel> Parameters { get; set; }

            /// <summary>
            /// Creates a <see cref="DiagramContentViewModel"/> from the <see cref="Builder"/> configurations.
            /// </summary>
            /// <returns><see cref="IDiagramContentViewModel"/></returns>
            public IDiagramContentViewModel Build()
            {
                // The builder passes itself in, so values set after Build() has been called do not
                // reach the instance already made.
                return new DiagramContentViewModel(this);
            }
        }

        #endregion
    }
}
