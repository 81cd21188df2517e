/*
 * The two PID reference sources: FixedReference is 0 and AnalogReference is 1.
 */
namespace FenveZa.GuidedSetup.HVAC.Enums
{
  public enum PidReferenceType
  {
    FixedReference,
    AnalogReference
  }
}
