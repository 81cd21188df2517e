/*
 * Single fire-mode I/O field, mapped by ParameterId to the fire-mode activate parameter.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.FireMode
{
  public enum FireModeIoField
  {
    [ParameterId("8.101")]
    FireModeActivate,
  }
}
