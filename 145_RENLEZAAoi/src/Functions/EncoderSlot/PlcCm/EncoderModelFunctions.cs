/*
 * Answers display questions about an encoder model for the PlcCm axis setup and re-raises change
 * notifications so that bindings evaluate them again. Its own PropertyChanged uses the method
 * names as property names. Any axis configuration change re-announces both applicability checks. A
 * change on a model passed to RegisterEvents re-announces only the answers that depend on the
 * changed property. Models that were never passed to RegisterEvents still get answers, but no
 * notifications.
 */
namespace RENLEZA.Aoi.Functions.EncoderSlot.PlcCm
{
    using System.ComponentModel;
    using System.Linq;
    using Configuration.PlcCm;
    using Models.EncoderSlot;
    using Properties;
    using ViewModels;

    /// <summary>
    /// PlcCm encoder handling: linear feedback setup for a linear machine type when the port has
    /// linear feedback parameters, and homing freeze setup for a position-capable control type.
    /// </summary>
    public class EncoderModelFunctions : BindableBase, IEncoderModelFunctions
    {
        private readonly IAxisConfiguration _axisConfiguration;

        public EncoderModelFunctions(IAxisConfiguration axisConfiguration)
        {
            _axisConfiguration = axisConfiguration;
            _axisConfiguration.PropertyChanged += AxisConfigurationOnPropertyChanged;
        }

        public bool LinearFeedbackConfigurationApplicable(IEncoderModel model)
        {
            // A null or empty linear feedback list counts as none, so a linear machine type
            // without linear feedback models gives false.
            return _axisConfiguration.IsLinearMachineType && (model.LinearFeedbackModels?.Any() ?? false);
        }

        public bool HomingFreezeConfigurationApplicable(IEncoderModel model)
        {
            // The model is not consulted; only the axis control type decides.
            return _axisConfiguration.IsPositionCapableControlType;
        }

        public bool IsVisible(IEncoderModel model)
        {
            return model.IsAvailable && model.IsSelected;
        }

        public string FullName(IEncoderModel model)
        {
            return $"{model.DefaultName} [{Resources.Speedfeedback}]";
        }

        public void RegisterEvents(IEncoderModel model)
        {
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        private void AxisConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both checks are re-announced whichever axis property changed.
            RaisePropertyChanged(nameof(LinearFeedbackConfigurationApplicable));
            RaisePropertyChanged(nameof(HomingFreezeConfigurationApplicable));
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IEncoderModel.IsAvailable)) || Equals(e.PropertyName, nameof(IEncoderModel.IsSelected)))
            {
                RaisePropertyChanged(nameof(IsVisible));
            }

            if (Equals(e.PropertyName, nameof(IEncoderModel.DefaultName)))
            {
                RaisePropertyChanged(nameof(FullName));
            }

            if (Equals(e.PropertyName, nameof(IEncoderModel.LinearFeedbackModels)))
            {
                RaisePropertyChanged(nameof(LinearFeedbackConfigurationApplicable));
            }
        }
    }
}
