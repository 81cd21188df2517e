/*
 * Answers, per encoder model, whether linear feedback or homing freeze configuration applies
 * (false for every model), whether the slot is visible, and its display name. RegisterEvents
 * subscribes to a model's PropertyChanged. Changes to IsAvailable or IsSelected then raise
 * IsVisible, and a DefaultName change raises FullName, so bindings query these methods again.
 */
namespace RENLEZA.Aoi.Functions.EncoderSlot.Default
{
    using System.ComponentModel;
    using Models.EncoderSlot;
    using Properties;
    using ViewModels;

    public class EncoderModelFunctions : BindableBase, IEncoderModelFunctions
    {
        public bool LinearFeedbackConfigurationApplicable(IEncoderModel model)
        {
            return false;
        }

        public bool HomingFreezeConfigurationApplicable(IEncoderModel model)
        {
            return false;
        }

        public bool IsVisible(IEncoderModel model)
        {
            // Visible only when the model is both available and selected; for example, available
            // but unselected gives false.
            return model.IsAvailable && model.IsSelected;
        }

        public string FullName(IEncoderModel model)
        {
            return $"{model.DefaultName} [{Resources.Speedfeedback}]";
        }

        public void RegisterEvents(IEncoderModel model)
        {
            // Each call adds one more handler, so calling it twice for one model raises every
            // notification twice.
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The raised notification carries no model, so with several registered models a change
            // on any of them refreshes the bindings for all.
            if (Equals(e.PropertyName, $"{nameof(IEncoderModel.IsAvailable)}") || Equals(e.PropertyName, $"{nameof(IEncoderModel.IsSelected)}"))
            {
                RaisePropertyChanged($"{nameof(IsVisible)}");
            }

            if (Equals(e.PropertyName, $"{nameof(IEncoderModel.DefaultName)}"))
            {
                RaisePropertyChanged($"{nameof(FullName)}");
            }
        }
    }
}
