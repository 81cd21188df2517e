/*
 * Acceleration and deceleration rate fields; the same two identifiers also appear in
 * AutoModeReferenceField.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto
{
  public enum AccelerationAndDecelerationFields
  {
    [ParameterId("2.11")]
    AccelRate1,

    [ParameterId("2.21")]
    DecelRate1,
  }
}
