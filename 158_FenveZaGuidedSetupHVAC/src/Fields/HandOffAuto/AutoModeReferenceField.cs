/*
 * Parameters tied to auto-mode reference selection, mapped by ParameterId; several of these
 * identifiers are shared with other field enums.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto
{
  public enum AutoModeReferenceField
  {
    [ParameterId("1.14")]
    ReferenceSelector,

    /// <summary>
    /// HandOffAutoSetupCoordinator passes only this member to Build when it creates the analog
    /// input setup models.
    /// </summary>
    [ParameterId("7.21")]
    AnalogueInput1Mode,

    [ParameterId("7.26")]
    Pid1FbkSource,

    [ParameterId("11.32")]
    Pid1Destination,

    [ParameterId("2.11")]
    AccelRate1,

    [ParameterId("2.21")]
    DecelRate1,

    [ParameterId("11.11")]
    NetworkProtocol,

    [ParameterId("3.16")]
    Pid1Enable,

    [ParameterId("3.13")]
    Pid1OutputLowerLimit,
  }
}
