/*
 * Turns the dry-well page's coordinator model sets into display models under the tab-DryWell help
 * topic. Most sections go through the inherited Build, BuildIo and Question. The two monitoring
 * sections instead call the factory directly with the coordinator's sequences. They still get the
 * help topic, but the help prefix helper is never called on their models, and their sequences are
 * not turned into a list first.
 */
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// Builds the dry-well page's content from the coordinator's parameter models and the
    /// resource texts; every property builds a new model on each read.
    /// </summary>
    public sealed class DryWellContentService : PageContentServiceBase, IDryWellContentService
    {
        /// <summary>
        /// Supplies the model sets; it is read again on every property access.
        /// </summary>
        private readonly IDryWellCoordinator _coordinator;

        public DryWellContentService(IDryWellCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
            : base("tab-DryWell", parameterContentModelFactory, ioParameterContentModelFactory, contentRepository)
        {
            _coordinator = coordinator;
        }

        public IParameterContentModel TitleContent => ParameterContentModelFactory.Build(
            Resources.DryWellMainTitle, Resources.DryWellMainDescription, Help());

        public IParameterContentModel DryWellModeSetupContent => Build(_coordinator.DryWellModeSetupContentModels);

        public IParameterContentModel DryWellLoadDetectionContent => Build(_coordinator.DryWellLoadDetectionContentModels);

        /// <summary>
        /// Only the question text is given, so the question's title and description are empty
        /// strings.
        /// </summary>
        public IMultipleChoiceQuestionModel DryWellLoadDetectionRequiredQuestion => Question(Resources.DryWellQuestion);

        /// <summary>
        /// The code names no diagram for load detection, so none is shown.
        /// </summary>
        public IImageContentModel DryWellLoadDetectionImageContent => null;

        public IIoParameterContentModel DryWellSwitchIoDetectionContent => BuildIo(_coordinator.DryWellSwitchIoDetectionContentModels);

        public IMultipleChoiceQuestionModel DryWellSwitchDetectionRequiredQuestion => Question(Resources.DryWellIoQuestion);

        /// <summary>
        /// Neither title nor description is given, so Build supplies empty strings for both.
        /// </summary>
        public IParameterContentModel DryWellDelaySetupContent => Build(_coordinator.DryWellDelaySetupContentModels);

        public IParameterContentModel MonitoringTitleContent => ParameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());

        /// <summary>
        /// A null title, with only the not-required message as the description.
        /// </summary>
        public IParameterContentModel MonitoringNotRequiredContent => ParameterContentModelFactory.Build(null, Resources.MonitoringNotRequiredMessage, Help());

        /// <summary>
        /// These two call the factory's four-argument overload with the raw sequence and a null
        /// title, bypassing Build.
        /// </summary>
        public IParameterContentModel DryWellMonitoringContent => ParameterContentModelFactory.Build(
            _coordinator.DryWellMonitoringContentModels, null, Resources.MonitoringDescription, Help());

        public IParameterContentModel DryWellMonitoringBitsContent => ParameterContentModelFactory.Build(
            _coordinator.DryWellMonitoringBitsContentModels, null, Resources.MonitoringDescription, Help());
    }
}
