/*
 * Keeps the max and min reference clamps within range. The max clamp is capped by the motor's
 * rated frequency in open loop and by its rated speed otherwise. The min clamp is held at or below
 * the max clamp. The constructor picks the rated parameter from IsOpenLoopControlType, copies it
 * into the max clamp, and subscribes to that rated parameter and to both clamps. The handlers only
 * lower values, never raise them. A clamp change re-checks against the current rated value and the
 * other clamp, so the limits hold whichever of the parameters the user edits.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.MotorSetupTab;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.PumpAndFlow.Monitors.ParameterMonitors
{
    public class ReferenceClampMonitor : IParameterMonitor
    {
        private readonly IPumpConfiguration _pumpConfiguration;

        /// <summary>
        /// Taken from the ReferenceOffset field; it plays the part of the minimum clamp in every
        /// comparison below.
        /// </summary>
        private readonly IParameter _minReferenceClamp;

        private readonly IParameter _maxReferenceClamp;

        private readonly IParameter _motorFrequencyParameter;

        private readonly IParameter _motorSpeedParameter;

        public ReferenceClampMonitor(
            ICachedParameterRepository cachedParameterRepository,
            IPumpConfiguration pumpConfiguration)
        {
            _pumpConfiguration = pumpConfiguration;

            _minReferenceClamp = cachedParameterRepository.Parameter(
                ReferenceClampFields.ReferenceOffset);

            _maxReferenceClamp = cachedParameterRepository.Parameter(
                ReferenceClampFields.MaxReferenceClamp);

            _motorFrequencyParameter = cachedParameterRepository.Parameter(
                MotorInductionField.RatedFrequency);

            _motorSpeedParameter = cachedParameterRepository.Parameter(
                MotorInductionField.RatedSpeed);

            // The control type is read once here to pick which rated value the max clamp starts
            // from and which one is watched. The max-clamp handler reads it again on each change.
            if (_pumpConfiguration.IsOpenLoopControlType)
            {
                // At start-up the max clamp is set to the rated value itself, cut with Truncate to
                // the clamp's Precision, even when the clamp currently holds a lower number.
                _maxReferenceClamp.SetValue(
                    _motorFrequencyParameter.Value.AsDecimal.Truncate(
                        _maxReferenceClamp.Precision));

                _motorFrequencyParameter.PropertyChanged += MotorFrequencyParameterOnPropertyChanged;
            }
            else
            {
                _maxReferenceClamp.SetValue(
                    _motorSpeedParameter.Value.AsDecimal.Truncate(
                        _maxReferenceClamp.Precision));

                _motorSpeedParameter.PropertyChanged += MotorSpeedParameterOnPropertyChanged;
            }

            _minReferenceClamp.PropertyChanged += MinReferenceClampOnPropertyChanged;

            _maxReferenceClamp.PropertyChanged += MaxReferenceClampOnPropertyChanged;
        }

        private void MotorFrequencyParameterOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value") &&
                _maxReferenceClamp != null)
            {
                // The rated value is cut to the clamp's Precision before comparing, so the clamp
                // is compared and stored at its own resolution.
                var newRatedFrequencyValue = _motorFrequencyParameter.Value.AsDecimal.Truncate(
                    _maxReferenceClamp.Precision);

                // Only lowers the clamp. If the max clamp is 60 and the rated frequency drops to
                // 50, the clamp becomes 50. If the rating rises to 70, the clamp stays at 60.
                if (_maxReferenceClamp.Value.AsDecimal >
                    newRatedFrequencyValue)
                {
                    _maxReferenceClamp.SetValue(
                        newRatedFrequencyValue);
                }
            }
        }

        private void MotorSpeedParameterOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value") &&
                _maxReferenceClamp != null)
            {
                var newRatedSpeedValue = _motorSpeedParameter.Value.AsDecimal.Truncate(
                    _maxReferenceClamp.Precision);

                // Same rule as for frequency, in closed loop: a max clamp of 1500 with the rated
                // speed changed to 1450 becomes 1450, and a higher rating leaves it as it was.
                if (_maxReferenceClamp.Value.AsDecimal > newRatedSpeedValue)
                {
                    _maxReferenceClamp.SetValue(
                        newRatedSpeedValue);
                }
            }
        }

        private void MinReferenceClampOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value") &&
                _maxReferenceClamp != null)
            {
                // Pulls an over-large minimum back down to the maximum. With a max of 50, entering
                // 55 as the minimum ends with the minimum at 50.
                if (_minReferenceClamp.Value.AsDecimal >
                    _maxReferenceClamp.Value.AsDecimal)
                {
                    _minReferenceClamp.SetValue(
                        _maxReferenceClamp.Value.AsDecimal);
                }
            }
        }

        private void MaxReferenceClampOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The cap follows the control type at the time of the change, not the one chosen
                // in the constructor.
                var maxValueParameter = _pumpConfiguration.IsOpenLoopControlType
                    ? _motorFrequencyParameter
                    : _motorSpeedParameter;

                if (maxValueParameter != null)
                {
                    var newMaxValue = maxValueParameter.Value.AsDecimal.Truncate(
                        _maxReferenceClamp.Precision);

                    // A max clamp typed above the rated value is cut back to it. With a rated
                    // frequency of 50, an entry of 65 ends at 50.
                    if (_maxReferenceClamp.Value.AsDecimal > newMaxValue)
                    {
                        _maxReferenceClamp.SetValue(
                            newMaxValue);
                    }
                }

                if (_minReferenceClamp != null)
                {
                    // Runs after any capping above, so the minimum is compared against the max
                    // clamp's final value. With a min of 40 and a max lowered to 30, the min
                    // becomes 30.
                    if (_maxReferenceClamp.Value.AsDecimal < _minReferenceClamp.Value.AsDecimal)
                    {
                        _minReferenceClamp.SetValue(
                            _maxReferenceClamp.Value.AsDecimal);
                    }
                }
            }
        }
    }
}
