namespace RENLEZA.Aoi.Services.ContentService.Encoder.F600
{
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.Properties;

    /// <summary>
    /// Implements the <see cref="IEncoderPageContentService" />
    /// </summary>
    /// <seealso cref="RENLEZA.Aoi.BindableBase" />
    /// <seealso cref="IEncoderPageContentService" />
    public sealed class EncoderPageContentService : BindableBase, IEncoderPageContentService
    {
        #region Fields

        /// <summary>
        /// This is the only dependency. The page has no coordinator, so its content never changes
        /// after it is built and no change notifications are raised.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderPageContentService"/> class.
        /// </summary>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        public EncoderPageContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title and description content in the Encoder page view.
        /// </summary>
        /// <return name="TitleContent">The title and description for the page.</return>
        public IParameterContentModel TitleContent
        {
            get
            {
                // Built on every read. The help id is unprefixed and names the encoder tab.
                return _parameterContentModelFactory.Build(Resources.EncoderSetupSensorModeTitleF600,
                    Resources.EncoderSetupViewConfigureLabel,
                    new ContextHelpModel {ContextHelpId = "tab-Encoder" });
            }
        }

        #endregion
    }
}
