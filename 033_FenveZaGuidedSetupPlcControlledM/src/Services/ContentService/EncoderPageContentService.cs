/*
 * Builds the encoder page's three parameter content models from models held by the feedback
 * service, each with its own title, description and context help id. The content is rebuilt on
 * every read, not stored. When the feedback service reports that one of its models changed, only
 * the matching content property is re-raised, so the page reads that property again and gets a
 * freshly built model.
 */
using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService
{
    /// <summary>
    /// Sensorless, feedback mode and motor control feedback content of the encoder page, rebuilt
    /// when the feedback service changes the parameter behind it.
    /// </summary>
    public sealed class EncoderPageContentService : ContentServiceBase, IEncoderPageContentService
    {
        private readonly IFeedbackService _feedbackService;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public EncoderPageContentService(IFeedbackService feedbackService, IParameterContentModelFactory parameterContentModelFactory)
        {
            _feedbackService = feedbackService;
            _parameterContentModelFactory = parameterContentModelFactory;
            // The subscription is what ties feedback service changes to the content properties
            // below, since those properties only rebuild when read.
            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
        }

        /// <summary>
        /// The sensorless content has no description and uses the tab-Encoder help id, unlike the
        /// other two.
        /// </summary>
        public IParameterContentModel SensorlessSettingsContent => Build(_feedbackService.SensorlessModeFilterModel,
            Resources.EncoderSetupSensorModeTitlePlcCm, string.Empty, "tab-Encoder");

        public IParameterContentModel FeedbackModeContent => Build(_feedbackService.FeedbackModeModel,
            Resources.EncoderSetupViewFeedbackModeTitle, Resources.EncoderSetupViewFeedbackModeText, "fb-FeedbackMode");

        public IParameterContentModel MotorControlFeedbackContent => Build(_feedbackService.MotorControlFeedbackModel,
            Resources.EncoderSetupViewMotorEncoderDevice, Resources.EncoderSetupViewSelectInterface, "fb-MotorControlFeedback");

        /// <summary>
        /// A null model gives content with an empty parameter list rather than a list holding null,
        /// so the page can still show the title and help.
        /// </summary>
        private IParameterContentModel Build(IParameterModel model, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(model == null ? Enumerable.Empty<IParameterModel>() : new[] { model }, title, description,
                new ContextHelpModel { ContextHelpId = helpId });

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each feedback model maps to exactly one content property; other changes on the
            // feedback service are ignored.
            switch (e.PropertyName)
            {
                case nameof(IFeedbackService.SensorlessModeFilterModel):
                    RaisePropertyChanged(nameof(SensorlessSettingsContent));
                    break;
                case nameof(IFeedbackService.FeedbackModeModel):
                    RaisePropertyChanged(nameof(FeedbackModeContent));
                    break;
                case nameof(IFeedbackService.MotorControlFeedbackModel):
                    RaisePropertyChanged(nameof(MotorControlFeedbackContent));
                    break;
            }
        }
    }
}
