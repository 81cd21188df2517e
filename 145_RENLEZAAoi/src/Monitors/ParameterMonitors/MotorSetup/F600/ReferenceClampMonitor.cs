/*
 * Keeps the reference clamps in order: the minimum clamp at or below the maximum clamp, and the
 * maximum at or below the motor's rated frequency in open-loop control or its rated speed
 * otherwise. The constructor first sets the maximum to that rated value, truncated to the
 * maximum's precision. It then subscribes to the chosen motor parameter and to both clamps. A
 * lowered rated value pulls the maximum down, which raises the maximum's own handler, and that
 * handler may in turn pull the minimum down.
 */
using System.ComponentModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.MotorSetupTab;
using RENLEZA.Aoi.Fields.MotorSetupTab.F600;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.Monitors.ParameterMonitors.MotorSetup.F600
{
    public class ReferenceClampMonitor : IParameterMonitor
    {
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IParameter _minReferenceClamp;
        private readonly IParameter _maxReferenceClamp;
        private readonly IParameter _motorFrequencyParameter;
        private readonly IParameter _motorSpeedParameter;
        public ReferenceClampMonitor(ICachedParameterRepository cachedParameterRepository, IPumpConfiguration pumpConfiguration)
        {
            _pumpConfiguration = pumpConfiguration;
            // The minimum clamp is the parameter found at ReferenceClampFields.ReferenceOffset.
            _minReferenceClamp = cachedParameterRepository.Parameter(ReferenceClampFields.ReferenceOffset);
            _maxReferenceClamp = cachedParameterRepository.Parameter(ReferenceClampFields.MaxReferenceClamp);
            _motorFrequencyParameter = cachedParameterRepository.Parameter(MotorInductionField.RatedFrequency);
            _motorSpeedParameter = cachedParameterRepository.Parameter(MotorInductionField.RatedSpeed);

            // The control type is read once here to pick which motor parameter is watched. The
            // maximum's handler reads it again on every change.
            if (_pumpConfiguration.IsOpenLoopControlType)
            {
            _maxReferenceClamp.SetValue(_motorFrequencyParameter.Value.AsDecimal.Truncate(_maxReferenceClamp.Precision));
                _motorFrequencyParameter.PropertyChanged += MotorFrequencyParameterOnPropertyChanged;
            }
            else
            {
                _maxReferenceClamp.SetValue(_motorSpeedParameter.Value.AsDecimal.Truncate(_maxReferenceClamp.Precision));
                _motorSpeedParameter.PropertyChanged += MotorSpeedParameterOnPropertyChanged;
            }

            _minReferenceClamp.PropertyChanged += MinReferenceClampOnPropertyChanged;
            _maxReferenceClamp.PropertyChanged += MaxReferenceClampOnPropertyChanged;
        }


        private void MotorFrequencyParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                if (_maxReferenceClamp == null) return;

                var newMax = _motorFrequencyParameter.Value.AsDecimal.Truncate(_maxReferenceClamp.Precision);
                // This handler only lowers the maximum; a rated value that rises leaves the
                // maximum where it is.
                if (_maxReferenceClamp.Value.AsDecimal > newMax)
                {
                    _maxReferenceClamp.SetValue(newMax);
                }
            }
        }

        private void MotorSpeedParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                if (_maxReferenceClamp == null) return;

                // Applies the same rule as the frequency handler, here to the rated speed.
                var newMax = _motorSpeedParameter.Value.AsDecimal.Truncate(_maxReferenceClamp.Precision);
                if (_maxReferenceClamp.Value.AsDecimal > newMax)
                {
                    _maxReferenceClamp.SetValue(newMax);
                }
            }
        }

        private void MinReferenceClampOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                if (_maxReferenceClamp == null) return;

                // Example: with the maximum at 50, a minimum set to 52 is changed to 50.
                if (_minReferenceClamp.Value.AsDecimal > _maxReferenceClamp.Value.AsDecimal)
                {
                    _minReferenceClamp.SetValue(_maxReferenceClamp.Value.AsDecimal);
                }

            }
        }

        private void MaxReferenceClampOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // Rechecking against the rated value rejects a maximum entered above it. Setting
                // the clamped value re-enters this handler once, and that pass finds no excess.
                var motorParameter = _pumpConfiguration.IsOpenLoopControlType ? _motorFrequencyParameter : _motorSpeedParameter;
                if (motorParameter != null)
                {
                    var newMax = motorParameter.Value.AsDecimal.Truncate(_maxReferenceClamp.Precision);
                    if (_maxReferenceClamp.Value.AsDecimal > newMax)
                    {
                        _maxReferenceClamp.SetValue(newMax);
                    }
                }

                if (_minReferenceClamp != null)
                {
                    // Example: the rated frequency drops from 60 to 50 with the maximum at 55 and
                    // the minimum at 52. The motor handler sets the maximum to 50, and this step
                    // then sets the minimum to 50.
                    if (_maxReferenceClamp.Value.AsDecimal < _minReferenceClamp.Value.AsDecimal)
                    {
                        _minReferenceClamp.SetValue(_maxReferenceClamp.Value.AsDecimal);
                    }
                }
            }
        }
    }
}
