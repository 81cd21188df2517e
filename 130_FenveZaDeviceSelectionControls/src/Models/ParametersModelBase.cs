using System.Collections.ObjectModel;
using System.ComponentModel;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.DeviceSelectionControls.Models
{
    /// <summary>
    /// A setup model over the parameters of one device: setting <see cref="ParameterSource"/> lets the model fetch its parameters again.
    /// </summary>
    public interface IParametersModel : INotifyPropertyChanged
    {
        IDeviceParameterAccessor ParameterSource { get; set; }

        ObservableCollection<IParameter> Parameters { get; }
    }

    /// <summary>
    /// Base of the setup models (feedback, motor, thermistor): keeps the parameter source and the parameters taken from it.
    /// </summary>
    public abstract class ParametersModelBase : BindableBase, IParametersModel
    {
        public IDeviceParameterAccessor ParameterSource
        {
            get => Get<IDeviceParameterAccessor>();
            set
            {
                if (!Equals(value, ParameterSource))
                {
                    Set(value);
                    ParameterSourceChanged(value);
                }
            }
        }

        public ObservableCollection<IParameter> Parameters { get; } = new ObservableCollection<IParameter>();

        /// <summary>
        /// Called after a new parameter source is set; models fetch their parameters here.
        /// </summary>
        protected virtual void ParameterSourceChanged(IDeviceParameterAccessor newValue)
        {
        }
    }
}
