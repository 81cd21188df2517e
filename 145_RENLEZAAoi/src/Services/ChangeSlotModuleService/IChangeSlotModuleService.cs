/*
 * Carries out a slot module change through an action the caller supplies, and reports through
 * property change notifications whether a change is in progress.
 */
using System;
using System.ComponentModel;

namespace RENLEZA.Aoi.Services.ChangeSlotModuleService
{
    public interface IChangeSlotModuleService : INotifyPropertyChanged
    {
        void ChangeSlotModule(Action setModuleFunc);
        bool SlotModuleChangeInProgress { get; }
    }
}
