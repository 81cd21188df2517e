/*
 * Wraps one thermistor input's parameters and exposes whichever threshold pair applies. It keeps
 * separate threshold and temperature parameters and picks between them on each read through
 * IsTemperature, which depends on the thermistor type's current value. IsEnabled compares the
 * fault-detection value with the input's "off" value.
 */
using FenveZa.Parameters;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
    public class ThermistorInterfaceModel : PropertyChangedBase
    {
        private readonly int _disabledValue;

        private IParameter TripThresholdParameter { get; }
        private IParameter ResetThresholdParameter { get; }
        private IParameter TripTemperatureParameter { get; }
        private IParameter ResetTemperatureParameter { get; }

        public ThermistorInterfaceModel(string name, ThermistorInterfaceType type, int disabledValue, IParameter faultDetection,
            IParameter thermistorType, IParameter tripThreshold, IParameter resetThreshold, IParameter tripTemperature, 
            IParameter resetTemperature)
        {
            Name                       = name;
            Type                       = type;
            _disabledValue             = disabledValue;
            FaultDetection             = faultDetection;
            ThermistorType             = thermistorType;
            TripThresholdParameter     = tripThreshold;
            ResetThresholdParameter    = resetThreshold;
            TripTemperatureParameter   = tripTemperature;
            ResetTemperatureParameter  = resetTemperature;
        }

        public string Name { get; }
        public ThermistorInterfaceType Type { get; }

        /// <summary>
        /// With disabledValue 6, a mode value of 6 gives false and any other value gives true. A
        /// null FaultDetection yields a null left side, which never equals the int, so it counts as
        /// enabled.
        /// </summary>
        public bool IsEnabled => FaultDetection?.Value.AsInt != _disabledValue;
        public IParameter FaultDetection { get; }
        public IParameter ThermistorType { get; }
        /// <summary>
        /// Both properties are re-evaluated on every read, so changing ThermistorType switches them
        /// between the temperature and threshold parameters.
        /// </summary>
        public IParameter TripThreshold => IsTemperature ? TripTemperatureParameter : TripThresholdParameter;
        public IParameter ResetThreshold => IsTemperature ? ResetTemperatureParameter : ResetThresholdParameter;

        public bool IsTemperature
        {
            get
            {
                bool returnValue = false;

                // Both temperature parameters must exist; otherwise the result stays false
                // whatever the type value.
                if (ThermistorType != null && TripTemperatureParameter != null && ResetTemperatureParameter != null)
                {
                    if(ThermistorType.Value.AsInt == 5)
                    {
                        returnValue = true;
                    }
                }

                return returnValue;
            }
        }
    }
}
