namespace FenveZa.ExtendedMotorDatabase.Parameters
{
    /// <summary>
    /// Field names shared by the DisplayName attributes on the motor interfaces and by the data
    /// files. The constants are compiled into every caller, so changing a value changes the name
    /// written and looked up in files and renders existing data unreadable under the old name.
    /// </summary>
    public static class DataParameters
    {
        /// <summary>
        /// Parameters related to DatabaseEntry.
        /// </summary>
        public static class DatabaseEntry
        {
            /// <summary>
            /// Manufacturer of the motor.
            /// </summary>
            public const string Manufacturer = "Manufacturer";

            /// <summary>
            /// Model of the motor.
            /// </summary>
            public const string Model = "Model";
        }

        /// <summary>
        /// Parameters related to Motor data.
        /// </summary>
        public static class Motors
        {
            /// <summary>
            /// Motor voltage.
            /// </summary>
            public const string Voltage = "Voltage";

            /// <summary>
            /// Motor nominal current.
            /// </summary>
            public const string CurrentNominal = "CurrentNominal";

            /// <summary>
            /// Number of motor poles.
            /// </summary>
            public const string Poles = "Poles";

            /// <summary>
            /// Number of motor pole pairs.
            /// </summary>
            public const string PolePairs = "PolePairs";

            /// <summary>
            /// Motor frame size.
            /// </summary>
            public const string FrameSize = "FrameSize";

            /// <summary>
            /// Motor speed.
            /// </summary>
            public const string Speed = "Speed";

            /// <summary>
            /// Motor power.
            /// </summary>
            public const string Power = "Power";

            /// <summary>
            /// Motor compact model series.
            /// </summary>
            public const string Series = "Series";

            /// <summary>
            /// Motor length.
            /// </summary>
            public const string Length = "Length";

            /// <summary>
            /// Specifies whether the electrical values for the motor are stator to stator
            /// </summary>
            public const string PhaseToPhase = "R and L values";
        }

        /// <summary>
        /// Parameters related to Asynchronous Motors.
        /// </summary>
        public static class AsynchronousMotor
        {
            /// <summary>
            /// Asynchronous motor frequency.
            /// </summary>
            public const string Frequency = "Frequency";

            /// <summary>
            /// Asynchronous motor nominal torque.
            /// </summary>
            public const string TorqueNominal = "TorqueNominal";

            /// <summary>
            /// Asynchronous motor power factor.
            /// </summary>
            public const string PowerFactor = "PowerFactor";

            /// <summary>
            /// Asynchronous motor saturation breakpoint 1.
            /// </summary>
            public const string SaturationBreakPoint1 = "SaturationBreakPoint1";

            /// <summary>
            /// Asynchronous motor saturation breakpoint 2.
            /// </summary>
            public const string SaturationBreakPoint2 = "SaturationBreakPoint2";

            /// <summary>
            /// Asynchronous motor saturation breakpoint 3.
            /// </summary>
            public const string SaturationBreakPoint3 = "SaturationBreakPoint3";

            /// <summary>
            /// Asynchronous motor saturation breakpoint 4.
            /// </summary>
            public const string SaturationBreakPoint4 = "SaturationBreakPoint4";
        }

        /// <summary>
        /// Parameters related to Hybrid Process Motors.
        /// </summary>
        public static class HybridProcessMotors
        {
            /// <summary>
            /// Current nominal in sensorless mode.
            /// </summary>
            public const string CurrentNominal_Sensorless = "CurrentNominal_Sensorless";

            /// <summary>
            /// Over current percentage.
            /// </summary>
            public const string OverCurrentPercentage = "OverCurrentPercentage";

            /// <summary>
            /// Back EMF.
            /// </summary>
            public const string Ke = "Ke";

            /// <summary>
            /// Switching frequency.
            /// </summary>
            public const string SwitchingFrequency = "SwitchingFrequency";

            /// <summary>
            /// Voltage headroom.
            /// </summary>
            public const string VoltageHeadroom = "VoltageHeadroom";

            /// <summary>
            /// Nominal torque.
            /// </summary>
            public const string TorqueNominal = "TorqueNominal";

            /// <summary>
            /// Position feedback phase angle.
            /// </summary>
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";

            /// <summary>
            /// Stator resistance.
            /// </summary>
            public const string StatorResistance = "StatorResistance";

            /// <summary>
            /// No load Lq.
            /// </summary>
            public const string NoLoadLq = "NoLoadLq";

            /// <summary>
            /// Torque constant Kt.
            /// </summary>
            public const string Kt = "Kt";
        }

        /// <summary>
        /// Parameters related to Permanent Magnet Process Motors.
        /// </summary>
        public static class PermanentMagnetProcessMotors
        {
            /// <summary>
            /// Rated current in sensorless mode.
            /// </summary>
            public const string CurrentNominal_Sensorless = "CurrentNominal_Sensorless";

            /// <summary>
            /// Over current percentage.
            /// </summary>
            public const string OverCurrentPercentage = "OverCurrentPercentage";

            /// <summary>
            /// Back EMF.
            /// </summary>
            public const string Ke = "Ke";

            /// <summary>
            /// Switching frequency.
            /// </summary>
            public const string SwitchingFrequency = "SwitchingFreqency";

            /// <summary>
            /// Voltage headroom.
            /// </summary>
            public const string VoltageHeadroom = "VoltageHeadroom";

            /// <summary>
            /// Motor thermal time constant 1.
            /// </summary>
            public const string MotorThermalTimeConstant1 = "MotorThermalTimeConstant1";

            /// <summary>
            /// Inertia.
            /// </summary>
            public const string Inertia = "Inertia";

            /// <summary>
            /// Nominal torque.
            /// </summary>
            public const string TorqueNominal = "TorqueNominal";

            /// <summary>
            /// Position feedback phase angle.
            /// </summary>
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";

            /// <summary>
            /// Stator resistance.
            /// </summary>
            public const string StatorResistance = "StatorResistance";

            /// <summary>
            /// No load Lq.
            /// </summary>
            public const string NoLoadLq = "NoLoadLq";

            /// <summary>
            /// Torque constant Kt.
            /// </summary>
            public const string Kt = "Kt";
        }

        /// <summary>
        /// Parameters related to Elevator Motors.
        /// </summary>
        public static class ElevatorMotor
        {
            /// <summary>
            /// Car speed.
            /// </summary>
            public const string CarSpeed = "CarSpeed";

            /// <summary>
            /// Torque maximum.
            /// </summary>
            public const string TorqueMaximum = "TorqueMaximum";

            /// <summary>
            /// Current acceleration.
            /// </summary>
            public const string CurrentAcceleration = "CurrentAcceleration";

            /// <summary>
            /// Current limit.
            /// </summary>
            public const string CurrentLimit = "CurrentLimit";

            /// <summary>
            /// Roping.
            /// </summary>
            public const string Roping = "Roping";

            /// <summary>
            /// Cabin load.
            /// </summary>
            public const string CabinLoad = "CabinLoad";

            /// <summary>
            /// Maximum cabin weight.
            /// </summary>
            public const string MaxCabinWeight = "MaxCabinWeight";

            /// <summary>
            /// Sheave diameter.
            /// </summary>
            public const string SheaveDiameter = "SheaveDiameter";

            /// <summary>
            /// Usable width.
            /// </summary>
            public const string UsableWidth = "UsableWidth";

            /// <summary>
            /// Shaft load.
            /// </summary>
            public const string ShaftLoad = "ShaftLoad";

            /// <summary>
            /// Brakes.
            /// </summary>
            public const string Brakes = "Brakes";

            /// <summary>
            /// Braking torque.
            /// </summary>
            public const string BrakingTorque = "BrakingTorque";

            /// <summary>
            /// Weight.
            /// </summary>
            public const string Weight = "Weight";

            /// <summary>
            /// Inertia.
            /// </summary>
            public const string Inertia = "Inertia";

            /// <summary>
            /// Nominal torque.
            /// </summary>
            public const string TorqueNominal = "TorqueNominal";
        }

        /// <summary>
        /// Parameters related to Elevator Motor NA.
        /// </summary>
        public static class ElevatorMotorNA
        {
            /// <summary>
            /// Service brakes.
            /// </summary>
            public const string ServiceBrakes = "ServiceBrakes";

            /// <summary>
            /// Service braking torque.
            /// </summary>
            public const string ServiceBrakingTorque = "ServiceBrakingTorque";
        }

        /// <summary>
        /// Parameters related to Permanent Magnet Servo Motors.
        /// </summary>
        public static class PermanentMagnetServoMotors
        {
            /// <summary>
            /// Torque constant Kt.
            /// </summary>
            public const string Kt = "Kt";

            /// <summary>
            /// Voltage constant Ke.
            /// </summary>
            public const string Ke = "Ke";

            /// <summary>
            /// Stall current.
            /// </summary>
            public const string CurrentStall = "CurrentStall";

            /// <summary>
            /// Motor thermal time constant 1.
            /// </summary>
            public const string MotorThermalTimeConstant1 = "MotorThermalTimeConstant1";

            /// <summary>
            /// Position feedback phase angle.
            /// </summary>
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";

            /// <summary>
            /// Nominal torque.
            /// </summary>
            public const string TorqueNominal = "TorqueNominal";

            /// <summary>
            /// Compatible position feedback types.
            /// </summary>
            public const string CompatiblePositionFeedbackTypes = "CompatiblePositionFeedbackTypes";

            /// <summary>
            /// Compatible temperature feedback types.
            /// </summary>
            public const string CompatibleTempFeedbackTypes = "CompatibleTempFeedbackTypes";

            /// <summary>
            /// Compatible holding brake types.
            /// </summary>
            public const string CompatibleHoldingBrakeTypes = "CompatibleHoldingBrakeTypes";

            /// <summary>
            /// No load Lq.
            /// </summary>
            public const string NoLoadLq = "NoLoadLq";
        }

        /// <summary>
        /// Parameters related to Tuning data for motors.
        /// </summary>
        public static class Tuning
        {
            /// <summary>
            /// Stator resistance.
            /// </summary>
            public const string StatorResistance = "StatorResistance";

            /// <summary>
            /// Direct axis inductance.
            /// </summary>
            public const string Ld = "Ld";

            /// <summary>
            /// Rated core loss.
            /// </summary>
            public const string RatedCoreLoss = "RatedCoreLoss";

            /// <summary>
            /// Stator inductance.
            /// </summary>
            public const string StatorInductance = "StatorInductance";

            /// <summary>
            /// No load core loss.
            /// </summary>
            public const string NoLoadCoreLoss = "NoLoadCoreLoss";
        }

        /// <summary>
        /// Parameters related to encoder feedback.
        /// </summary>
        public static class EncoderFeedback
        {
            #region CTD Position Feedback Codes

            /// <summary>
            /// CTD Position Feedback Codes schema.
            /// </summary>
            public const string Codes = @"CTD Position Feedback Codes";

            #endregion CTD Position Feedback Codes

            #region .dba Specific

            /// <summary>
            /// Protocol type.
            /// </summary>
            public const string Protocol = "Protocol";

            /// <summary>
            /// Encoder type.
            /// </summary>
            public const string EncoderType = "Device Type";

            /// <summary>
            /// Supply voltage.
            /// </summary>
            public const string SupplyVoltage = "Supply Voltage";

            /// <summary>
            /// Rotary lines per revolution.
            /// </summary>
            public const string RotaryLinesPerRevolution = "LinesperRevolution";

            /// <summary>
            /// Comms bits.
            /// </summary>
            public const string CommsBits = "CommsBits";

            /// <summary>
            /// Automatically configure.
            /// </summary>
            public const string AutoConfigure = "AutoConfiguration";

            /// <summary>
            /// Comms baud rate.
            /// </summary>
            public const string CommsBaudRate = "Baud Rate";

            /// <summary>
            /// Termination select.
            /// </summary>
            public const string TerminationSelect = "TerminationSelect";

            /// <summary>
            /// Resolver poles.
            /// </summary>
            public const string ResolverPoles = "Resolver Poles";

            /// <summary>
            /// Resolver excitation.
            /// </summary>
            public const string ResolverExcitation = "Resolver Excitation";

            /// <summary>
            /// Rotary turn bits.
            /// </summary>
            public const string RotaryTurnBits = "RotaryTurnsBits";

            /// <summary>
            /// Is linear.
            /// </summary>
            public const string IsLinear = "IsLinear";

            /// <summary>
            /// Linear comms pitch.
            /// </summary>
            public const string LinearCommsPitch = "LinearCommsPitch";

            /// <summary>
            /// Linear line pitch.
            /// </summary>
            public const string LinearLinePitch = "LinearLinePitch";

            /// <summary>
            /// Linear comms and line pitch units.
            /// </summary>
            public const string LinearCommsAndLinePitchUnits = "LinearCommsAndLinePitchUnits";

            /// <summary>
            /// Error detection level.
            /// </summary>
            public const string ErrorDetectionLevel = "ErrorDetectionLevel";

            /// <summary>
            /// Additional power-up delay.
            /// </summary>
            public const string AdditionalPowerUpDelay = "AdditionalPowerUpDelay";

            /// <summary>
            /// Feedback filter.
            /// </summary>
            public const string FeedbackFilter = "FeedbackFilter";

            /// <summary>
            /// Normalisation turns.
            /// </summary>
            public const string NormalisationTurns = "NormalisationTurns";

            /// <summary>
            /// Feedback reverse.
            /// </summary>
            public const string FeedbackReverse = "FeedbackReverse";

            /// <summary>
            /// Calculation time.
            /// </summary>
            public const string CalculationTime = "CalculationTime";

            /// <summary>
            /// Additional configuration.
            /// </summary>
            public const string AdditionalConfiguration = "AdditionalConfiguration";

            /// <summary>
            /// Associated motor identifiers.
            /// </summary>
            public const string AssociatedMotorIdentifiers = "AssociatedMotorIdentifiers";
            #endregion .dba Specific
        }
    }
}
