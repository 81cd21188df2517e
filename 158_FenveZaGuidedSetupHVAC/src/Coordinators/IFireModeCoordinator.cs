/*
 * Contract for the fire-mode step: whether fire mode is wanted, whether its setup applies, and its
 * parameter and I/O models.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
  public interface IFireModeCoordinator : ICoordinator
  {
    long FireModeRequired { get; set; }
    bool FireModeSetupApplicable { get; }
    IEnumerable<IParameterModel> FireModeModels { get; }
    IEnumerable<IIoParameterModel> FireModeIoModels { get; }
  }
}
