namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.S100
{
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Models.Io;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.ViewModels;

    /// <summary>
    /// Handles dynamic content for the Motor Setup Page; add new properties for new additional content
    /// </summary>
    public class MotorSetupContentService : ContentServiceBase,
    	IMotorSetupContentService
    {
        #region Setup

        /// <summary>
        /// Only dependency; the title content is rebuilt from resources on every read, so no other
        /// state is kept here.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorSetupContentService" /> class.
        /// </summary>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        public MotorSetupContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        #endregion

        #region Data Items

        /// <summary>
        /// Gets the motor setup title content
        /// </summary>
        /// <value>
        /// The motor setup title content.
        /// </value>
        public IParameterContentModel TitleContent
        {
            // Builds a new model on each get, so binding twice yields two separate instances with
            // the same title, description and help id "tab-Motor".
            get
            {
                // Create the title content description and title and pass as output for the get
                return _parameterContentModelFactory.Build(
                    Resources.MotorSetupContentService_TitleContent_Title,
                    Resources.MotorSetupContentService_TitleContent_Description,
                    new ContextHelp.ContextHelpModel { ContextHelpId = "tab-Motor" });
            }
        }

        #endregion
    }
}
