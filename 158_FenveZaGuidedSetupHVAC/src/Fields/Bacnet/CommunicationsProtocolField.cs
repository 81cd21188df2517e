/*
 * Maps BACnet communications fields to parameter identifiers through ParameterId; member values
 * follow declaration order and are independent of the identifiers.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.Bacnet
{
  public enum CommunicationsProtocolField
  {
    [ParameterId("30.101")]
    MaxMasterMacAddress,

    [ParameterId("30.102")]
    DeviceObjectIdentifier,

    [ParameterId("30.105")]
    CommsLostTimeOut,

    [ParameterId("30.106")]
    CommsLostAction,

    /// <summary>
    /// Listed among the communications fields, although its identifier lies outside the groups the
    /// others use.
    /// </summary>
    [ParameterId("2.38")]
    PresetReference8,

    [ParameterId("11.23")]
    SerialAddress,

    [ParameterId("11.24")]
    SerialMode,

    [ParameterId("11.25")]
    SerialBaudRate,
  }
}
