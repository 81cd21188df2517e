/*
 * Builds the parameter content blocks for an encoder view. Each block pairs one group of parameter
 * models from an encoder model with a resource title, an optional description and a context help
 * id. Every public method passes its group to the private Build, which hands it to the injected
 * factory. A null group therefore reaches the factory as an empty sequence, not as null.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService
{
    /// <summary>
    /// The titled parameter groups of an encoder view; a missing group gives empty content.
    /// </summary>
    public sealed class EncoderViewModelContentService : IEncoderViewModelContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public EncoderViewModelContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        public IParameterContentModel EncoderTypeContent(IEncoderModel model)
            => Build(model.TypeModels, Resources.EncoderViewEncoderTypeTitle, string.Empty, "fb-FeedbackDeviceType");

        public IParameterContentModel LinearFeedbackContent(IEncoderModel model)
            => Build(model.LinearFeedbackModels, Resources.EncoderViewLinear, string.Empty, "fb-LinearFeedback");

        /// <summary>
        /// Setup content joins the setup models and the encoder bits models into one list, setup
        /// models first. Either group may be null and is then treated as empty, so a model with
        /// only bits models still shows those bits.
        /// </summary>
        public IParameterContentModel SetupContent(IEncoderModel model)
            => Build((model.SetupModels ?? Enumerable.Empty<IParameterModel>()).Concat(model.EncoderBitsModels ?? Enumerable.Empty<IParameterModel>()).ToList(),
                Resources.EncoderViewEncoderSetupTitlePlcCm, Resources.EncoderSetupViewSetupDescription, "fb-EncoderSetup");

        public IParameterContentModel ThermistorContent(IEncoderModel model)
            => Build(model.ThermistorSetupModels, Resources.EncoderViewEncoderThermistorTitle, Resources.EncoderViewEncoderThermistorText, "fb-Thermistor");

        /// <summary>
        /// Analogue thermistor content reuses the title, text and help id of the thermistor
        /// content, so both show the same heading and help topic.
        /// </summary>
        public IParameterContentModel AnalogueThermistorContent(IEncoderModel model)
            => Build(model.AnalogueThermistorSetupModels, Resources.EncoderViewEncoderThermistorTitle, Resources.EncoderViewEncoderThermistorText, "fb-Thermistor");

        public IParameterContentModel AmcSetupContent(IEncoderWithAmcModel model)
            => Build(model.AdvancedAmcSetupModels, Resources.EncoderViewAdvancedEncoderTitle, string.Empty, "fb-AmcSetup");

        public IParameterContentModel AdvancedSetupContent(IEncoderModel model)
            => Build(model.AdvancedSetupModels, Resources.EncoderViewAdvancedEncoderTitle, string.Empty, "fb-AdvancedSetup");

        /// <summary>
        /// Each call creates a new ContextHelpModel, so no help model is shared between content
        /// blocks.
        /// </summary>
        private IParameterContentModel Build(IEnumerable<IParameterModel> models, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(models ?? Enumerable.Empty<IParameterModel>(), title, description, new ContextHelpModel { ContextHelpId = helpId });
    }
}
