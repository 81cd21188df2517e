/*
 * Single fire-mode field, mapped by ParameterId to the fire-mode reference parameter.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.FireMode
{
  public enum FireModeField
  {
    [ParameterId("30.112")]
    FireModeReference,
  }
}
