/*
 * Groups the PID setup parameters into one enum per section, with each member mapped by
 * ParameterId; several identifiers recur across groups.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.PidSetup
{
  public enum PidDiffGainsField
  {
    [ParameterId("3.15")]
    Pid1DifferentialGain,
  }

  public enum PidFeedbackField
  {
    /// <summary>
    /// Same identifier as AutoModeReferenceField.AnalogueInput1Mode, so both map to one parameter.
    /// </summary>
    [ParameterId("7.21")]
    AnalogueInput1Mode,

    [ParameterId("3.18")]
    Pid1FbkScaling,
  }

  public enum PidOutputLimitingField
  {
    [ParameterId("3.12")]
    Pid1OutputUpperLimit,

    [ParameterId("3.13")]
    Pid1OutputLowerLimit,
  }

  public enum PidPropIntGainsField
  {
    [ParameterId("3.10")]
    Pid1ProportionalGain,

    [ParameterId("3.11")]
    Pid1IntegralGain,
  }

  public enum PidReferenceAnalogField
  {
    [ParameterId("7.22")]
    AnalogueInput2Mode,

    [ParameterId("3.19")]
    Pid1RefScaling,
  }

  public enum PidReferenceField
  { 
    /// <summary>
    /// PidReferenceField and PidReferenceFixedFields both use 3.21, and 3.19 appears in both the
    /// fixed and the analog groups.
    /// </summary>
    [ParameterId("3.14")]
    Pid1RefSource,

    [ParameterId("3.21")]
    Pid1DigitalRef,
  }

  public enum PidReferenceFixedFields
  {
    [ParameterId("3.21")]
    Pid1DigitalRef,

    [ParameterId("3.19")]
    Pid1RefScaling,
  }

  public enum PidSetupInvertField
  {
    /// <summary>
    /// The only member here whose identifier lies outside the 3.x and 7.x identifiers.
    /// </summary>
    [ParameterId("4.08")]
    Pid1RefInvert,

    [ParameterId("3.22")]
    Pid1FbkInvert,
    
  }
}
