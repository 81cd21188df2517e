/*
 * Defines string constants grouped in nested static classes: database entry fields, data for
 * several motor kinds, tuning values, elevator data and encoder feedback settings. Nothing here
 * runs; the classes only supply fixed text. Several groups repeat the same string, such as
 * "TorqueNominal", "Ke" and "Kt", so a comparison sees the same text whichever group's constant it
 * uses. Some values differ from their member names and contain spaces, so any string match depends
 * on the text, not on the member name.
 */
using System;

namespace FenveZa.DeviceSupport.Mechanical.Parameters
{
    /// <summary>
    /// Every member is const, so its value is copied into each compiled caller; an edited value
    /// reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class DataParameters
    {
        public static class DatabaseEntry
        {
            public const string Manufacturer = "Manufacturer";
            public const string Model = "Model";
        }

        /// <summary>
        /// Poles and PolePairs are separate constants with different text, and nothing here
        /// converts one into the other.
        /// </summary>
        public static class Motors
        {
            public const string Voltage = "Voltage";
            public const string CurrentNominal = "CurrentNominal";
            public const string Poles = "Poles";
            public const string PolePairs = "PolePairs";
            public const string FrameSize = "FrameSize";
            public const string Speed = "Speed";
            public const string Power = "Power";
            public const string Series = "Series";
            public const string Length = "Length";
            /// <summary>
            /// Its text is "R and L values", not "PhaseToPhase"; an exact string comparison must
            /// use the constant, not the member name.
            /// </summary>
            public const string PhaseToPhase = "R and L values";
        }

        /// <summary>
        /// CurrentNominal_Sensorless, OverCurrentPercentage, Ke, Kt, VoltageHeadroom,
        /// TorqueNominal, PositionFeedbackPhaseAngle, StatorResistance and NoLoadLq hold the same
        /// text here as in HybridProcessMotors.
        /// </summary>
        public static class PermanentMagnetProcessMotors
        {
            public const string CurrentNominal_Sensorless = "CurrentNominal_Sensorless";
            public const string OverCurrentPercentage = "OverCurrentPercentage";
            public const string Ke = "Ke";
            public const string SwitchingFrequency = "SwitchingFreqency";
            public const string VoltageHeadroom = "VoltageHeadroom";
            public const string MotorThermalTimeConstant1 = "MotorThermalTimeConstant1";
            /// <summary>
            /// Inertia here equals ElevatorMotor.Inertia, and MotorThermalTimeConstant1 equals the
            /// servo motor constant of the same name.
            /// </summary>
            public const string Inertia = "Inertia";
            public const string TorqueNominal = "TorqueNominal";
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";
            public const string StatorResistance = "StatorResistance";
            public const string NoLoadLq = "NoLoadLq";
            public const string Kt = "Kt";
        }

        /// <summary>
        /// Adds Frequency, PowerFactor and four numbered saturation break points; TorqueNominal
        /// repeats the text used in the other motor groups.
        /// </summary>
        public static class AsynchronousMotor
        {
            public const string Frequency = "Frequency";
            public const string TorqueNominal = "TorqueNominal";
            public const string PowerFactor = "PowerFactor";

            /// <summary>
            /// The four break point names differ only in the trailing digit, 1 to 4, so code that
            /// builds them by appending a number produces the same text.
            /// </summary>
            public const string SaturationBreakPoint1 = "SaturationBreakPoint1";
            public const string SaturationBreakPoint2 = "SaturationBreakPoint2";
            public const string SaturationBreakPoint3 = "SaturationBreakPoint3";
            public const string SaturationBreakPoint4 = "SaturationBreakPoint4";
        }

        public static class HybridProcessMotors
        {
            public const string CurrentNominal_Sensorless = "CurrentNominal_Sensorless";
            public const string OverCurrentPercentage = "OverCurrentPercentage";
            public const string Ke = "Ke";
            public const string SwitchingFrequency = "SwitchingFrequency";
            public const string VoltageHeadroom = "VoltageHeadroom";
            public const string TorqueNominal = "TorqueNominal";
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";
            public const string StatorResistance = "StatorResistance";
            public const string NoLoadLq = "NoLoadLq";
            public const string Kt = "Kt";
        }

        /// <summary>
        /// CurrentStall appears only in this group, while Kt, Ke, TorqueNominal, NoLoadLq and
        /// PositionFeedbackPhaseAngle repeat text from the process motor groups.
        /// </summary>
        public static class PermanentMagnetServoMotors
        {
            public const string Kt = "Kt";
            public const string Ke = "Ke";
            public const string CurrentStall = "CurrentStall";
            public const string MotorThermalTimeConstant1 = "MotorThermalTimeConstant1";
            public const string PositionFeedbackPhaseAngle = "PositionFeedbackPhaseAngle";
            public const string TorqueNominal = "TorqueNominal";
            public const string CompatiblePositionFeedbackTypes = "CompatiblePositionFeedbackTypes";
            public const string CompatibleTempFeedbackTypes = "CompatibleTempFeedbackTypes";
            public const string CompatibleHoldingBrakeTypes = "CompatibleHoldingBrakeTypes";
            public const string NoLoadLq = "NoLoadLq";
        }

        /// <summary>
        /// StatorResistance has the same text here as in the process motor groups, so both give
        /// "StatorResistance".
        /// </summary>
        public static class Tuning
        {
            public const string StatorResistance = "StatorResistance";
            public const string Ld = "Ld";
            public const string RatedCoreLoss = "RatedCoreLoss";
            public const string StatorInductance = "StatorInductance";
            public const string NoLoadCoreLoss = "NoLoadCoreLoss";
        }

        /// <summary>
        /// Repeats the Inertia and TorqueNominal text from the motor groups; its other thirteen
        /// constants appear only here.
        /// </summary>
        public static class ElevatorMotor
        {
            public const string CarSpeed = "CarSpeed";
            public const string TorqueMaximum = "TorqueMaximum";
            public const string CurrentAcceleration = "CurrentAcceleration";
            public const string CurrentLimit = "CurrentLimit";
            public const string Roping = "Roping";
            public const string CabinLoad = "CabinLoad";
            public const string MaxCabinWeight = "MaxCabinWeight";
            public const string SheaveDiameter = "SheaveDiameter";
            public const string UsableWidth = "UsableWidth";
            public const string ShaftLoad = "ShaftLoad";
            public const string Brakes = "Brakes";
            public const string BrakingTorque = "BrakingTorque";
            public const string Weight = "Weight";
            public const string Inertia = "Inertia";
            public const string TorqueNominal = "TorqueNominal";
        }

        /// <summary>
        /// Holds only the two service brake constants, which are separate from ElevatorMotor.Brakes
        /// and BrakingTorque.
        /// </summary>
        public static class ElevatorMotorNA
        {
            public const string ServiceBrakes = "ServiceBrakes";
            public const string ServiceBrakingTorque = "ServiceBrakingTorque";
        }

        /// <summary>
        /// Many values here differ from their member names: Codes is "CTD Position Feedback Codes",
        /// EncoderType is "Device Type", CommsBaudRate is "Baud Rate", AutoConfigure is
        /// "AutoConfiguration", RotaryLinesPerRevolution is "LinesperRevolution" and RotaryTurnBits
        /// is "RotaryTurnsBits". Use the constants rather than retyping the text.
        /// </summary>
        public static class EncoderFeedback
        {
            public const string Codes = "CTD Position Feedback Codes";
            public const string Protocol = "Protocol";
            public const string EncoderType = "Device Type";
            public const string SupplyVoltage = "Supply Voltage";
            public const string RotaryLinesPerRevolution = "LinesperRevolution";
            public const string CommsBits = "CommsBits";
            public const string AutoConfigure = "AutoConfiguration";
            public const string CommsBaudRate = "Baud Rate";
            public const string TerminationSelect = "TerminationSelect";
            /// <summary>
            /// ResolverPoles and ResolverExcitation also contain spaces, as does SupplyVoltage
            /// ("Supply Voltage").
            /// </summary>
            public const string ResolverPoles = "Resolver Poles";
            public const string ResolverExcitation = "Resolver Excitation";
            public const string RotaryTurnBits = "RotaryTurnsBits";
            public const string IsLinear = "IsLinear";
            public const string LinearCommsPitch = "LinearCommsPitch";
            public const string LinearLinePitch = "LinearLinePitch";
            public const string LinearCommsAndLinePitchUnits = "LinearCommsAndLinePitchUnits";
            public const string ErrorDetectionLevel = "ErrorDetectionLevel";
            public const string AdditionalPowerUpDelay = "AdditionalPowerUpDelay";
            public const string FeedbackFilter = "FeedbackFilter";
            public const string NormalisationTurns = "NormalisationTurns";
            public const string FeedbackReverse = "FeedbackReverse";
            public const string CalculationTime = "CalculationTime";
            public const string AdditionalConfiguration = "AdditionalConfiguration";
            public const string AssociatedMotorIdentifiers = "AssociatedMotorIdentifiers";
        }
    }
}
