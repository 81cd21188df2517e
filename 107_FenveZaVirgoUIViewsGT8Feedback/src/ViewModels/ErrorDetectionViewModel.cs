/*
 * Shows a parameter's integer value as a set of error-detection flags and lets a view switch each
 * flag on and off. The value is copied into a local ErrorDetectionBits mask when the object is
 * built and again whenever the parameter reports a new "Value". Each boolean property reads one
 * bit of that mask. Each setter changes only its own bit and then writes the whole mask back to
 * the parameter. If the encoder can change, each change raises a notification for the encoder
 * type.
 */
using System;
using System.ComponentModel;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels
{
    public class ErrorDetectionViewModel : ViewModelBase
    {
        private readonly IParameter _parameter;

        private readonly EncoderSelection _encoder;
        /// <summary>
        /// Local copy of the parameter value. The flag getters read only this field and never read
        /// the parameter itself, so it has to be refreshed whenever the parameter value changes.
        /// </summary>
        private ErrorDetectionBits _errorDetectionBitEnumLevel;
        internal ErrorDetectionViewModel(IParameter parameter, EncoderSelection encoder)
        {
            _parameter   = parameter;
            _encoder     = encoder;

            // Only a VariableEncoderSelection provides an EncoderChanged event; with any other
            // selection, DevType is never re-announced after construction.
            if (_encoder is VariableEncoderSelection variableEncoder)
            {
                variableEncoder.EncoderChanged += EncoderChanged;
            }

            _parameter.PropertyChanged += OnParameterPropertyChanged;

            // Loads the starting mask. Any bits in the value that no property here maps to are
            // kept in the mask, so later writes send them back unchanged.
            _errorDetectionBitEnumLevel = (ErrorDetectionBits)_parameter.Value.AsInt;
        }

        public EncoderType DevType
        {
            get => _encoder.SelectedEncoder;
        }

        public bool EnableWireBreakDetect
        {
            get => _errorDetectionBitEnumLevel.HasFlag(ErrorDetectionBits.EnableWireBreak);
            set
            {
                if (value)
                {
                    _errorDetectionBitEnumLevel |= ErrorDetectionBits.EnableWireBreak;
                }
                else
                {
                    // Clearing with the complement removes only this bit. For example, if the mask
                    // holds EnableWireBreak and DisableTrips, turning wire-break off leaves just
                    // DisableTrips.
                    _errorDetectionBitEnumLevel &= ~ErrorDetectionBits.EnableWireBreak;
                }

                // The setter raises no PropertyChanged of its own. Views learn of the change only
                // if the parameter reports a new Value, which then runs
                // OnParameterPropertyChanged.
                UpdateParameter();
            }
        }

        public bool EnablePhaseErrorDetect
        {
            get => _errorDetectionBitEnumLevel.HasFlag(ErrorDetectionBits.EnablePhaseBreak);
            set
            {
                if (value)
                {
                    _errorDetectionBitEnumLevel |= ErrorDetectionBits.EnablePhaseBreak;
                }
                else
                {
                    _errorDetectionBitEnumLevel &= ~ErrorDetectionBits.EnablePhaseBreak;
                }

                UpdateParameter();
            }
        }

        public bool EnableSsiPowerSupplyAlarmBitMonitor
        {
            get => _errorDetectionBitEnumLevel.HasFlag(ErrorDetectionBits.EnableSsiPowerSupply);
            set
            {
                if (value)
                {
                    _errorDetectionBitEnumLevel |= ErrorDetectionBits.EnableSsiPowerSupply;
                }
                else
                {
                    _errorDetectionBitEnumLevel &= ~ErrorDetectionBits.EnableSsiPowerSupply;
                }

                UpdateParameter();
            }
        }

        public bool DisableTrips
        {
            get => _errorDetectionBitEnumLevel.HasFlag(ErrorDetectionBits.DisableTrips);
            set
            {
                if (value)
                {
                    _errorDetectionBitEnumLevel |= ErrorDetectionBits.DisableTrips;
                }
                else
                {
                    _errorDetectionBitEnumLevel &= ~ErrorDetectionBits.DisableTrips;
                }

                UpdateParameter();
            }
        }

        public bool DisableTrip7
        {
            get => _errorDetectionBitEnumLevel.HasFlag(ErrorDetectionBits.DisableTrip7);
            set
            {
                if (value)
                {
                    _errorDetectionBitEnumLevel |= ErrorDetectionBits.DisableTrip7;
                }
                else
                {
                    _errorDetectionBitEnumLevel &= ~ErrorDetectionBits.DisableTrip7;
                }

                UpdateParameter();
            }
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other parameter property leave the mask as it is, so a flag toggle is
            // never overwritten by an unrelated notification.
            if (e.PropertyName != "Value")
            {
                return;
            }

            // Change the internal bit-mask representation to its current state
            _errorDetectionBitEnumLevel = (ErrorDetectionBits)_parameter.Value.AsInt;

            // Raise all of the binding notifications
            RaisePropertyChanged(() => EnableWireBreakDetect);
            // All five flags are announced, because a single new value can change any number of
            // bits at once.
            RaisePropertyChanged(() => EnablePhaseErrorDetect);
            RaisePropertyChanged(() => EnableSsiPowerSupplyAlarmBitMonitor);
            RaisePropertyChanged(() => DisableTrips);
            RaisePropertyChanged(() => DisableTrip7);
        }

        private void EncoderChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => DevType);
        }

        private void UpdateParameter()
        {
            // Writes every bit in one step, casting the mask to int and then to PValue. The value
            // written is the mask the setter has just changed.
            _parameter.Value = (PValue)(int)_errorDetectionBitEnumLevel;
        }
    }
}
