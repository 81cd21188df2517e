/*
 * Builds the content models for one PlcCm encoder port tab. Each one combines a parameter model
 * list from the given encoder model with a title, an optional description and a context help id.
 * The class keeps no state besides the factory, so one instance can serve every port, and each
 * call returns a new content model.
 */
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm
{
    /// <summary>
    /// The contents of one encoder port tab of the PlcCm setup, each built from the port model's
    /// parameter models.
    /// </summary>
    public class EncoderViewModelContentService : IEncoderViewModelContentService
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
        /// The setup parameters followed by the encoder bit parameters.
        /// </summary>
        public IParameterContentModel SetupContent(IEncoderModel model)
            => Build((model.SetupModels ?? Enumerable.Empty<IParameterModel>()).Concat(model.EncoderBitsModels ?? Enumerable.Empty<IParameterModel>()).ToList(),
                Resources.EncoderViewEncoderSetupTitlePlcCm, Resources.EncoderSetupViewSetupDescription, "fb-EncoderSetup");

        public IParameterContentModel ThermistorContent(IEncoderModel model)
            => Build(model.ThermistorSetupModels, Resources.EncoderViewEncoderThermistorTitle, Resources.EncoderViewEncoderThermistorText, "fb-Thermistor");

        /// <summary>
        /// Needs an IEncoderWithAmcModel to reach its AdvancedAmcSetupModels.
        /// </summary>
        public IParameterContentModel AmcSetupContent(IEncoderWithAmcModel model)
            => Build(model.AdvancedAmcSetupModels, Resources.EncoderViewAdvancedEncoderTitle, string.Empty, "fb-AmcSetup");

        public IParameterContentModel AdvancedSetupContent(IEncoderModel model)
            => Build(model.AdvancedSetupModels, Resources.EncoderViewAdvancedEncoderTitle, string.Empty, "fb-AdvancedSetup");

        private IParameterContentModel Build(IEnumerable<IParameterModel> models, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(models ?? Enumerable.Empty<IParameterModel>(), title, description, new ContextHelpModel { ContextHelpId = helpId });
    }
}
