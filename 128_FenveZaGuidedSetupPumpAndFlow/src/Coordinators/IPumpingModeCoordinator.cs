using FenveZa.GuidedSetup.Shared.Coordinators;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    /// <summary>
    /// Pumping mode coordinator. This setup has no pumping mode page, so nothing here asks it for
    /// members; it is only bound.
    /// </summary>
    public interface IPumpingModeCoordinator : ICoordinator
    {
    }
}
