using System;
using System.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes
{
    /// <summary>
    /// Type representing standard elevator motors
    /// </summary>
    public class ElevatorMotorTypeWrapper : MotorTypeWrapper
    {
        /// <summary>
        /// Gets the motor type
        /// </summary>
        public override MotorType MotorType
        {
            get { return MotorType.Elevator; }
        }

        /// <summary>
        /// Gets the Title for the motor view list
        /// </summary>
        public override string Title
        {
            get { return Strings.MotorTypes.ElevatorLabel; }
        }

        /// <summary>
        /// Gets the title for the motor view database motors list
        /// </summary>
        public override string MotorsTitle
        {
            get { return Strings.MotorTypes.ElevatorMotorsTitle; }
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
            // This record has the same fields as the North American elevator motor: no frequency
            // or power factor, and sheave diameter read as an integer. The pole-count parameter is
            // doubled because it holds pole pairs. Series is always the custom marker, and
            // mainViewModel is not read.
            var motor = new ElevatorMotor(false)
                            {
                                CurrentNominal = motorMap.RatedCurrentParameter.Value.AsDecimal,
                                Speed = motorMap.RatedSpeedParameter.Value.AsDecimal,
                                Voltage = motorMap.RatedVoltageParameter.Value.AsInt,
                                Poles = motorMap.NumberOfMotorPolesParameter.Value.AsInt * 2,
                                SheaveDiameter = motorMap.SheaveDiameterParameter.Value.AsInt,
                                Series = SR.Custom  // we dont know what its actual series is we just know its custom.
                            };
            // The returned motor is a new instance built only from the rated values currently
            // shown in the motor map.
            return motor;

        }


        /// <summary>
        /// Create a default name for an elevator standard motor
        /// </summary>
        /// <param name="motorMap">The motorMap to use</param>
        /// <returns>A suitable name for this motor</returns>
        public override string GenerateDefaultModelName(FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels.MotorMapViewModel motorMap)
        {
            // The rule matches the North American elevator name. The speed is divided by 100 with
            // the remainder dropped, padded to two digits, and given a trailing "0". For example,
            // a speed of 1450 gives the custom marker followed by "140", and a speed of 960 gives
            // "090".
            return SR.Custom + (motorMap.RatedSpeedParameter.Value.AsInt / 100).ToString("D2") + "0";

        }
    }
}
