/*
 * Coordinator contract for applying setup; it exposes its flow items and raises property change
 * notifications.
 */
using FenveZa.GuidedSetup.Shared.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup
{
    public interface IApplySetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        FlowCollection FlowItems { get; }
    }
}
