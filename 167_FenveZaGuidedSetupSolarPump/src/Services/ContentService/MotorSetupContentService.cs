/*
 * Gives the motor and feedback page its heading and nothing else. Unlike the other page services
 * it derives straight from ContentServiceBase, so it has no Build or Help and makes its own help
 * model with the tab-MotorAndFeedback topic. Each read of TitleContent builds a new model.
 */
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Properties;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// Builds the title content for the motor and feedback page.
    /// </summary>
    public sealed class MotorSetupContentService : ContentServiceBase, IMotorSetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public MotorSetupContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.MotorSetupContentService_TitleContent_Title,
            Resources.MotorSetupContentService_TitleContent_Description,
            new ContextHelpModel { ContextHelpId = "tab-MotorAndFeedback" });
    }
}
