/*
 * Applies the parameter values that go with a newly chosen auto-mode reference source.
 */
using FenveZa.GuidedSetup.HVAC.Enums;

namespace FenveZa.GuidedSetup.HVAC.Functions.HandOffAuto
{
  public interface IHandOffAutoFunctions
  {
    void SetParameterValuesOnAutoModeReferenceSelectionChanged(AutoModeReferenceType autoModeReferenceType);
  }
}
