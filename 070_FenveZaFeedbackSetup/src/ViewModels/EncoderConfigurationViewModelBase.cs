using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.FeedbackSetup.Models;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.FeedbackSetup.ViewModels
{
    /// <summary>
    /// The encoder type and axis a configuration page is shown for; the position interface pushes them into each page.
    /// </summary>
    public interface IEncoderConfigurationViewModel
    {
        EncoderType EncoderType { get; set; }

        bool IsLinear { get; set; }
    }

    /// <summary>
    /// A page of a position interface's configuration over its model: the model's parameters for the current encoder
    /// type and axis, and undoing the changes made to them.
    /// </summary>
    public abstract class EncoderConfigurationViewModelBase<TModel> : BindableBase, IEncoderConfigurationViewModel
        where TModel : class, IEncoderConfigurationModel
    {
        protected EncoderConfigurationViewModelBase(TModel model)
        {
            Model = model;
        }

        public TModel Model { get; }

        public EncoderType EncoderType
        {
            get => Model?.EncoderType ?? EncoderType.None;
            set
            {
                if (Model == null || Model.EncoderType == value) return;
                Model.EncoderType = value;
                RaisePropertyChanged(nameof(EncoderType));
            }
        }

        public bool IsLinear
        {
            get => Model?.IsLinear ?? false;
            set
            {
                if (Model == null || Model.IsLinear == value) return;
                Model.IsLinear = value;
                RaisePropertyChanged(nameof(IsLinear));
            }
        }

        public void UndoChangesToParameters()
        {
            Model?.UndoChangesToParameters();
        }
    }

    /// <summary>The interface's basic settings: supply, resolution, comms and termination parameters.</summary>
    public class EncoderBasicConfigurationViewModel : EncoderConfigurationViewModelBase<EncoderBasicConfigurationModel>
    {
        public EncoderBasicConfigurationViewModel(EncoderBasicConfigurationModel model) : base(model)
        {
        }
    }

    /// <summary>The interface's advanced settings: power-up delay, filter, normalisation, direction and timing.</summary>
    public class EncoderAdvancedConfigurationViewModel : EncoderConfigurationViewModelBase<EncoderAdvancedConfigurationModel>
    {
        public EncoderAdvancedConfigurationViewModel(EncoderAdvancedConfigurationModel model) : base(model)
        {
        }
    }
}
