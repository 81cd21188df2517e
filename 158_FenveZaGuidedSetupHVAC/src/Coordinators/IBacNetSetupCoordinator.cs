/*
 * Contract for the BACnet setup step: whether the step applies, the communications-protocol
 * parameter models, and an optional group of user parameters.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
  public interface IBacNetSetupCoordinator : ICoordinator
  {
    bool BacNetSetupApplicable { get; }
    IEnumerable<IParameterModel> BacNetCommunicationsProtocolModels { get; }
    /// <summary>
    /// Held as a long rather than a bool.
    /// </summary>
    long BacNetUserParameterSetupRequired { get; set; }
    bool BacNetUserParameterSetupApplicable { get; }
    IEnumerable<IParameterModel> BacNetUserParameterModels { get; }
  }
}
