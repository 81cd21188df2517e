using System;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Services.ChangeSlotModuleService
{
    /// <summary>
    /// Service for handling the modules connected to the drive.
    /// </summary>
    public interface IChangeSlotModuleService : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs setModuleFunc as a module change; SlotModuleChangeInProgress reports whether one is
        /// running.
        /// </summary>
        void ChangeSlotModule(Action setModuleFunc);

        bool SlotModuleChangeInProgress { get; }
    }
}
