using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.Functions.EncoderSlot
{
    /// <summary>
    /// Default encoder handling: no linear feedback, thermistor or homing freeze setup; a port is
    /// shown when its module is available and selected.
    /// </summary>
    public class EncoderModelFunctions : BindableBase, IEncoderModelFunctions
    {
        public bool LinearFeedbackConfigurationApplicable(IEncoderModel model) => false;

        public bool AnalogueThermistorConfigurationApplicable(IEncoderModel model) => false;

        public bool HomingFreezeConfigurationApplicable(IEncoderModel model) => false;

        public bool IsVisible(IEncoderModel model) => model.IsAvailable && model.IsSelected;

        public string FullName(IEncoderModel model) => $"{model.DefaultName} [{Resources.Speedfeedback}]";

        public void RegisterEvents(IEncoderModel model)
        {
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        /// <summary>
        /// Raises change notices for IsVisible and FullName when the properties they read change.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IEncoderModel.IsAvailable) || e.PropertyName == nameof(IEncoderModel.IsSelected))
            {
                RaisePropertyChanged(nameof(IsVisible));
            }

            if (e.PropertyName == nameof(IEncoderModel.DefaultName))
            {
                RaisePropertyChanged(nameof(FullName));
            }
        }
    }
}
