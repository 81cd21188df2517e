/*
 * String constants naming device parameters for motor and position-feedback setup. The entries
 * form an unprefixed set, a P1 set and a P2 set. The P1 set also carries supply voltage,
 * termination, reference and thermistor names that the P2 set lacks. In most entries the string
 * equals the constant's name, but several use a shorter or different string, and some pairs of
 * constants share one string, so the value, not the name, decides which parameter is meant.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Nomenclature of param names.
    /// </summary>
    public static class ParameterNames
    {
        public const string RatedCurrent = "RatedCurrent";

        public const string RatedVoltage = "RatedVoltage";

        public const string RatedFrequency = "RatedFrequency";

        public const string RatedSpeed = "RatedSpeed";

        public const string NumberOfMotorPoles = "NumberOfMotorPoles";

        public const string RatedPowerFactor = "RatedPowerFactor";

        public const string OpenLoopControlMode = "OpenLoopControlMode";

        /// <summary>
        /// Code using this constant passes the short string "Ke", not the constant's name.
        /// </summary>
        public const string VoltsPer1000rpm = "Ke";

        public const string TorquePerAmpRfcs = "TorquePerAmpRfcs";

        public const string MaxReferenceClamp = "MaxReferenceClamp";
        
        public const string MotorThermalTimeConstant1 = "MotorThermalTimeConstant1";

        public const string MaxSwitchingFrequency = "MaxSwitchingFrequency";

        public const string OverCurrentTripLevelRated = "OverCurrentTripLevelRated";

        public const string VoltageHeadroom = "VoltageHeadroom";

        public const string LowFreqVoltageBoost = "LowFreqVoltageBoost";

        /// <summary>
        /// The string drops "And", giving "MotorLoadInertia".
        /// </summary>
        public const string MotorAndLoadInertia = "MotorLoadInertia";

        public const string CurrentControllerKp = "CurrentControllerKp";

        public const string CurrentControllerKi = "CurrentControllerKi";

        public const string StatorResistance = "StatorResistance";

        public const string TransientInductance = "TransientInductance";

        public const string StatorInductance = "StatorInductance";

        public const string SaturationBreakpoint1 = "SaturationBreakpoint1";

        public const string SaturationBreakpoint2 = "SaturationBreakpoint2";

        public const string SaturationBreakpoint3 = "SaturationBreakpoint3";

        public const string SaturationBreakpoint4 = "SaturationBreakpoint4";

        public const string MaximumDeadtimeCompensation = "MaximumDeadtimeCompensation";

        /// <summary>
        /// The string capitalises the T in DeadTime, unlike the constant name, so a case-sensitive
        /// match needs that exact form.
        /// </summary>
        public const string CurrentAtMaxDeadtimeCompensation = "CurrentAtMaxDeadTimeCompensation";

        public const string Ld = "Ld";

        public const string NoLoadLq = "NoLoadLq";

        public const string InertiaTimes1000 = "InertiaTimes1000";

        public const string NoLoadCoreLoss = "NoLoadCoreLoss";

        /// <summary>
        /// This string differs from OpenLoopControlMode above.
        /// </summary>
        public const string ControlMode = "ControlMode";

        public const string SensorlessModeFilter = "SensorlessModeFilter";

        /// <summary>
        /// Shares its string with P1ThermistorFaultDetect further down, so both constants carry the
        /// same parameter name.
        /// </summary>
        public const string P1ThermistorFaultDetection = "P1ThermistorFaultDetect";

        /// <summary>
        /// The motoring, regenerating and symmetrical current-limit constants use shortened
        /// strings: MotorCurrentLimit, RegCurrentLimit and SymmCurrentLimit.
        /// </summary>
        public const string MotoringCurrentLimit = "MotorCurrentLimit";

        public const string RegeneratingCurrentLimit = "RegCurrentLimit";

        public const string SymmetricalCurrrentLimit = "SymmCurrentLimit";

        public const string ThermalProtectionMode = "ThermalProtectionMode";

        /// <summary>
        /// The value is "UserCurrentMaxScale", shorter than the constant name.
        /// </summary>
        public const string UserCurrentMaximumScaling = "UserCurrentMaxScale";

        /// <summary>
        /// Same string as MaxSwitchingFrequency above, so the two constants are interchangeable.
        /// </summary>
        public const string MaximumSwitchingFrequency = "MaxSwitchingFrequency";

        public const string EnableHighSpeedMode = "EnableHighSpeedMode";

        public const string FluxControlGain = "FluxControlGain";

        /// <summary>
        /// The value shortens Switching to Sw, giving "MinimumSwFrequency".
        /// </summary>
        public const string MinimumSwitchingFrequency = "MinimumSwFrequency";

        /// <summary>
        /// The value omits the Select suffix.
        /// </summary>
        public const string SaliencyTorqueControlSelect = "SaliencyTorqueControl";

        public const string InvertedSaturationCharacteristic = "InvertedSaturationCharacteristic";

        public const string LowSpeedSensorlessModeCurrent = "LowSpeedSensorlessModeCurrent";

        public const string StopMode = "StopMode";

        public const string RampRateUnits = "RampRateUnits";

        /// <summary>
        /// The ramp-rate and speed-controller constants here use abbreviated strings such as
        /// "AccelRate1" and "SpeedCtlKp1".
        /// </summary>
        public const string AccelerationRate1 = "AccelRate1";

        public const string DecelerationRate1 = "DecelRate1";

        public const string SpeedControllerKp1 = "SpeedCtlKp1";

        public const string SpeedControllerKi1 = "SpeedCtlKi1";

        /// <summary>
        /// The value is "CurrentRefFilter1Tc", with a lower-case c.
        /// </summary>
        public const string CurrentReferenceFilter1TC = "CurrentRefFilter1Tc";

        public const string AnalogueInput3Mode = "AnalogueInput3Mode";

        public const string HoldZeroSpeed = "HoldZeroSpeed";

        /// <summary>
        /// The two Lq constants carry the strings LqAtIqTestCurrent and LqAtIdTestCurrent rather
        /// than their own names.
        /// </summary>
        public const string LqAtTheDefinedIqCurrent = "LqAtIqTestCurrent";

        public const string LqAtTheDefinedIdCurrent = "LqAtIdTestCurrent";

        /// <summary>
        /// The q-axis and d-axis constants carry Maximum and Minimum test-current strings:
        /// "MaximumIqTestCurrent" and "MinimumIdTestCurrent".
        /// </summary>
        public const string qAxisCurrentForInductances = "MaximumIqTestCurrent";


        public const string dAxisCurrentForInductances = "MinimumIdTestCurrent";

        /// <summary>
        /// The value reads Rated where the constant name says UserDefined.
        /// </summary>
        public const string UserDefinedTorqueAngle = "UserRatedTorqueAngle";

        public const string RFCLowSpeedMode = "RfcLowSpeedMode";

        /// <summary>
        /// RFCFeedbackMode and MotorControlFeedbackSelect both use the Fbck form in their strings.
        /// </summary>
        public const string RFCFeedbackMode = "RfcFbckMode";

        public const string MotorControlFeedbackSelect = "MotorControlFbck";

        public const string LinearFeedback = "LinearFeedback";

        /// <summary>
        /// Start of the P1 set, where both the name and the string carry the P1 prefix.
        /// </summary>
        public const string P1MarkerMode = "P1MarkerMode";

        public const string P1MarkerFlag = "P1MarkerFlag";

        public const string P1RotaryTurnsBits = "P1RotaryTurnsBits";

        public const string P1RotaryLinesPerRev = "P1RotaryLinesPerRev";

        public const string P1CommsBits = "P1CommsBits";

        public const string P1SupplyVoltage = "P1SupplyVoltage";

        public const string P1CommsBaudRate = "P1CommsBaudRate";

        public const string P1DeviceType = "P1DeviceType";

        public const string P1TerminationSelect = "P1TerminationSelect";

        public const string P1ErrorDetectionLevel = "P1ErrorDetectionLevel";

        public const string P1AutoConfigSelect = "P1AutoConfigSelect";

        public const string P1FeedbackFilter = "P1FeedbackFilter";
            
        public const string P1MaximumReference = "P1MaximumReference";

        public const string P1ReferenceScaling = "P1ReferenceScaling";

        public const string P1Reference = "P1Reference";

        public const string P1ReferenceDestination = "P1ReferenceDestination";

        public const string P1SsiIncremental = "P1SsiIncremental";

        public const string P1SsiBinaryMode = "P1SsiBinaryMode";

        public const string P1AdditionalPowerUpDelay = "P1AdditionalPowerUpDelay";

        public const string P1PositionFeedbackLock = "P1PositionFeedbackLock";

        public const string P1LinearFeedback = "P1LinearFeedback";

        public const string P1LinearCommsPitch = "P1LinearCommsPitch";

        public const string P1LinearLinePitch = "P1LinearLinePitch";

        public const string P1LinearCommsAndLinePitchUnits = "P1LinearCommsAndLinePitchUnits";

        public const string P1PolePitch = "P1PolePitch";

        public const string P1FeedbackReverse = "P1FeedbackReverse";

        public const string P1NormalisationTurns = "P1NormalisationTurns";

        public const string P1CalculationTime = "P1CalculationTime";

        public const string P1RecoveryTime = "P1RecoveryTime";

        public const string P1ThermistorType = "P1ThermistorType";

        public const string P1ThermistorFeedback = "P1ThermistorFeedback";

        public const string P1ThermistorResetThreshold = "P1ThermistorResetThreshold";

        public const string P1ThermistorTemperature = "P1ThermistorTemperature";

        /// <summary>
        /// Same string as P1ThermistorFaultDetection above.
        /// </summary>
        public const string P1ThermistorFaultDetect = "P1ThermistorFaultDetect";

        /// <summary>
        /// Start of the P2 set; each P2 string matches its constant's name.
        /// </summary>
        public const string P2MarkerMode = "P2MarkerMode";

        public const string P2MarkerFlag = "P2MarkerFlag";

        public const string P2RotaryTurnsBits = "P2RotaryTurnsBits";

        public const string P2RotaryLinesPerRev = "P2RotaryLinesPerRev";

        public const string P2CommsBits = "P2CommsBits";

        public const string P2CommsBaudRate = "P2CommsBaudRate";

        public const string P2DeviceType = "P2DeviceType";

        public const string P2ErrorDetectionLevel = "P2ErrorDetectionLevel";

        public const string P2AutoConfigSelect = "P2AutoConfigSelect";

        public const string P2FeedbackFilter = "P2FeedbackFilter";

        public const string P2MaximumReference = "P2MaximumReference";

        public const string P2ReferenceScaling = "P2ReferenceScaling";

        public const string P2ReferenceDestination = "P2ReferenceDestination";

        public const string P2SsiIncremental = "P2SsiIncremental";

        public const string P2SsiBinaryMode = "P2SsiBinaryMode";

        public const string P2AdditionalPowerUpDelay = "P2AdditionalPowerUpDelay";

        public const string P2PositionFeedbackLock = "P2PositionFeedbackLock";

        public const string P2LinearFeedback = "P2LinearFeedback";

        public const string P2LinearCommsPitch = "P2LinearCommsPitch";

        public const string P2LinearLinePitch = "P2LinearLinePitch";

        public const string P2LinearCommsAndLinePitchUnits = "P2LinearCommsAndLinePitchUnits";

        public const string P2PolePitch = "P2PolePitch";

        public const string P2FeedbackReverse = "P2FeedbackReverse";

        public const string P2NormalisationTurns = "P2NormalisationTurns";

        public const string P2CalculationTime = "P2CalculationTime";

        public const string P2RecoveryTime = "P2RecoveryTime";

        /// <summary>
        /// The unprefixed set mirrors some P1 names with the P1 and Rotary prefixes dropped; for
        /// example, P1RotaryTurnsBits becomes TurnsBits.
        /// </summary>
        public const string TurnsBits = "TurnsBits";

        public const string LinesPerRev = "LinesPerRev";

        public const string SupplyVoltage = "SupplyVoltage";

        public const string DeviceType = "DeviceType";

        public const string TerminationSelect = "TerminationSelect";

        public const string ErrorDetectionLevel = "ErrorDetectionLevel";

        public const string AutoConfigSelect = "AutoConfigSelect";

        public const string FeedbackFilter = "FeedbackFilter";

        public const string MaximumReference = "MaximumReference";

        public const string ReferenceScaling = "ReferenceScaling";

        public const string ReferenceDestination = "ReferenceDestination";

        public const string AdditionalPowerUpDelay = "AdditionalPowerUpDelay";

        public const string PositionFeedbackLock = "PositionFeedbackLock";

        public const string FeedbackReverse = "FeedbackReverse";

        public const string NormalisationTurns = "NormalisationTurns";

        /// <summary>
        /// InitialisationMode has no P1 or P2 counterpart in this class.
        /// </summary>
        public const string InitialisationMode = "InitialisationMode";
    }
}
