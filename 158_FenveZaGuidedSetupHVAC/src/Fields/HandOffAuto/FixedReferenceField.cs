/*
 * Holds the single preset reference field from which HandOffAutoSetupCoordinator builds its fixed
 * reference setup models.
 */
using FenveZa.GuidedSetup.CT.Motors.Xml.Definitions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.HVAC.Fields.HandOffAuto
{
  public enum FixedReferenceField
  {
    /// <summary>
    /// Its identifier is 1.21.
    /// </summary>
    [ParameterId("1.21")]
    PresetReference1,
  }
}
