/*
 * Supplies the PlcCm encoder page's three content models. Each is built new on every read from a
 * single feedback service model, together with its title, description and context help id. The
 * service listens to the feedback service and ignores property changes other than the three models
 * it builds from.
 */
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.FeedbackService;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm
{
    /// <summary>
    /// The PlcCm encoder page contents from the feedback service's models; a change of a model is
    /// passed on as a change of its content.
    /// </summary>
    public sealed class EncoderPageContentService : ContentServiceBase, IEncoderPageContentService
    {
        private readonly IFeedbackService _feedbackService;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public EncoderPageContentService(IFeedbackService feedbackService, IParameterContentModelFactory parameterContentModelFactory)
        {
            _feedbackService = feedbackService;
            _parameterContentModelFactory = parameterContentModelFactory;
            _feedbackService.PropertyChanged += FeedbackServiceOnPropertyChanged;
        }

        public IParameterContentModel SensorlessSettingsContent => Build(_feedbackService.SensorlessModeFilterModel,
            Resources.EncoderSetupSensorModeTitlePlcCm, string.Empty, "tab-Encoder");

        public IParameterContentModel FeedbackModeContent => Build(_feedbackService.FeedbackModeModel,
            Resources.EncoderSetupViewFeedbackModeTitle, Resources.EncoderSetupViewFeedbackModeText, "fb-FeedbackMode");

        public IParameterContentModel MotorControlFeedbackContent => Build(_feedbackService.MotorControlFeedbackModel,
            Resources.EncoderSetupViewMotorEncoderDevice, Resources.EncoderSetupViewSelectInterface, "fb-MotorControlFeedback");

        /// <summary>
        /// A missing model gives an empty parameter list rather than a list holding null, so the
        /// content is still built with its title and help id.
        /// </summary>
        private IParameterContentModel Build(IParameterModel model, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(model == null ? Enumerable.Empty<IParameterModel>() : new[] { model }, title, description,
                new ContextHelpModel { ContextHelpId = helpId });

        private void FeedbackServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each feedback model maps to exactly one content property; a change of any other
            // property raises nothing.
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
