/*
 * Maximum and minimum reference clamp fields, mapped by ParameterId to their parameter
 * identifiers.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.MotorSetupTab
{
  public enum ReferenceClampFields
  {
    [ParameterId("1.06")]
    MaxReferenceClamp,

    [ParameterId("1.07")]
    MinReferenceClamp,
  }
}
