/*
 * Presents the drive's RfcFbckMode parameter as a single sensorless flag, with values 1 and 3
 * counting as sensorless and 0 and 2 as feedback. Changing the parameter source moves the change
 * handler to the new parameter, and its value changes are forwarded as a Sensorless change
 * notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.DeviceSelectionControls.Models;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.MotorSetup.Models
{
    public class RfcFeedbackModeConfigurationModel : ParametersModelBase, IFeedbackModeConfigurationModel
    {
        /// <summary>Feedback selection values of the <see cref="_rfcFeedbackModeParameter"/>.</summary>
        private readonly List<int> _feedbackSelection = new List<int> { 0, 2 };

        /// <summary>Sensorless selection values of the <see cref="_rfcFeedbackModeParameter"/>.</summary>
        private readonly List<int> _sensorlessSelection = new List<int> { 1, 3 };

        /// <summary>Underlying RfcFbckMode parameter referenced by this model.</summary>
        private IParameter _rfcFeedbackModeParameter;

        public bool Sensorless
        {
            get
            {
                // With no parameter bound, the model reports sensorless.
                return _rfcFeedbackModeParameter == null || _sensorlessSelection.Contains(_rfcFeedbackModeParameter.Value.AsInt);
            }
            set
            {
                // Writing uses the first value of each list, so true writes 1 and false writes 0.
                var desiredValue = value ? _sensorlessSelection.First() : _feedbackSelection.First();
                _rfcFeedbackModeParameter?.SetValue((PValue)desiredValue);
            }
        }

        protected override void ParameterSourceChanged(IDeviceParameterAccessor newValue)
        {
            // Unhooks the old parameter first so it no longer raises notifications for this model.
            if (_rfcFeedbackModeParameter != null)
            {
                _rfcFeedbackModeParameter.PropertyChanged -= RfcFeedbackModeParameterOnPropertyChanged;
            }

            _rfcFeedbackModeParameter = ParameterSource?.Parameter("RfcFbckMode");
            if (_rfcFeedbackModeParameter != null)
            {
                _rfcFeedbackModeParameter.PropertyChanged += RfcFeedbackModeParameterOnPropertyChanged;
            }
            // Parameters is rebuilt to hold just the current parameter, which may be null.
            Parameters.Clear();
            Parameters.Add(_rfcFeedbackModeParameter);
        }
        private void RfcFeedbackModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                RaisePropertyChanged("Sensorless");
            }
        }
    }
}
