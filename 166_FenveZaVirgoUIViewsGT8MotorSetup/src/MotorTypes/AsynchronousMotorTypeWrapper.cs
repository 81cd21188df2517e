using System;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    /// <summary>
    /// Type representing standard asynchronous motors
    /// </summary>
    public class AsynchronousMotorTypeWrapper : MotorTypeWrapper
    {
        /// <summary>
        /// Gets the motor type
        /// </summary>
        public override MotorType MotorType
        {
            get { return MotorType.Asynchronous; }
        }

        /// <summary>
        /// Gets the title for the motor view list
        /// </summary>
        public override string Title
        {
            get { return Strings.MotorTypes.AsynchronousLabel; }
        }

        /// <summary>
        /// Gets the title for the motor view database motors list
        /// </summary>
        public override string MotorsTitle
        {
            get { return Strings.MotorTypes.AsynchronousMotorsTitle; }
        }


        /// <summary>
        /// Create a custom motor with values from the motor map view
        /// </summary>
        /// <param name="motorMap">The motor map</param>
        /// <param name="mainViewModel">The main MVVM model.  This is necessary to check parameter values for
        /// represent  open-loop and closed-loop modes</param>
        /// <returns>A custom motor with the required information</returns>
        public override IMotor CreateCustomMotor(MotorMapViewModel motorMap, MotorSetupViewModel mainViewModel)
        {
            // The pole-count parameter holds pole pairs, so it is doubled here; a parameter value
            // of 2 gives Poles = 4. Series is always the custom marker, since a hand-entered motor
            // has no known series. The mainViewModel argument is not read by this type. Frequency
            // and power factor are read as decimals, while voltage is read as an integer.
            var motor = new AsynchronousMotor(false)
                            {
                                Frequency = motorMap.RatedFrequencyParameter.Value.AsDecimal,
                                CurrentNominal = motorMap.RatedCurrentParameter.Value.AsDecimal,
                                Speed = motorMap.RatedSpeedParameter.Value.AsDecimal,
                                Voltage = motorMap.RatedVoltageParameter.Value.AsInt,
                                PowerFactor = motorMap.RatedPowerFactorParameter.Value.AsDecimal,
                                Poles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2,
                                Series = SR.Custom  // we dont know what its actual series is we just know its custom.
                            };
            // The returned motor is a new instance built only from the rated values currently
            // shown in the motor map.
            return motor;

        }

        /// <summary>
        /// Create a default name for an asynchronous motor
        /// </summary>
        /// <param name="motorMap">The motorMap to use</param>
        /// <returns>A suitable name for this motor</returns>
        public override string GenerateDefaultModelName(FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels.MotorMapViewModel motorMap)
        {
            // Doubled in the same way as in CreateCustomMotor, so the name and the created motor
            // agree on the pole count.
            int numberOfPoles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2;
            string series = SR.Custom;
            int voltage = motorMap.RatedVoltageParameter.Value.AsInt;
            // Frequency is read as an integer here, so only its whole-number part appears in the
            // name.
            int frequency = motorMap.RatedFrequencyParameter.Value.AsInt;
            // Builds the name as poles, series, voltage and frequency. For example, 2 pole pairs
            // at 400 V and 50 Hz gives "4P", then the custom marker, then "400V 50Hz".
            string newName = string.Format("{0}P {1} {2}V {3}Hz", numberOfPoles, series, voltage, frequency );
            return newName;

        }
    }
}
