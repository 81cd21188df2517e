/*
 * Contract a view binds to for the hand-off-auto step: the reference choices, the selected
 * reference, flags for which setup group applies, and the parameter model groups to show.
 */
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto
{
  public interface IHandOffAutoSetupCoordinator : ICoordinator
  {
    /// <summary>
    /// Keys are AutoModeReferenceType values cast to long.
    /// </summary>
    IEnumerable<NullableKeyValuePair<long, string>> AutoReferenceSelectionKeyValuePairs { get; }
    AutoModeReferenceType SelectedAutoReference { get; set; }
    bool AnalogInputSetupRequired { get; }
    bool FixedReferenceSetupRequired { get; }
    IEnumerable<IParameterModel> AnalogInputSetupModels { get; }
    IEnumerable<IParameterModel> FixedReferenceSetupModels { get; }
    IEnumerable<IParameterModel> AccelerationAndDecelerationSetupModels { get; }
  }
}
