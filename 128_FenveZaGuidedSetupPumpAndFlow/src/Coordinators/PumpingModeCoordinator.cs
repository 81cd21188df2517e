using FenveZa.GuidedSetup.Shared.Coordinators;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    /// <summary>
    /// Bound for IPumpingModeCoordinator; no page of this setup uses it (see the interface).
    /// </summary>
    public sealed class PumpingModeCoordinator : CoordinatorBase, IPumpingModeCoordinator
    {
    }
}
