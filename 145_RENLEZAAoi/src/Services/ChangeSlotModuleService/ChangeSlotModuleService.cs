using System;
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Services.ChangeSlotModuleService
{
    /// <summary>
    /// Runs a slot module change and reports, while it runs, that one is in progress.
    /// </summary>
    public class ChangeSlotModuleService : BindableBase, IChangeSlotModuleService
    {
        private bool _slotModuleChangeInProgress;

        public void ChangeSlotModule(Action setModuleFunc)
        {
            SlotModuleChangeInProgress = true;
            try
            {
                setModuleFunc();
            }
            finally
            {
                SlotModuleChangeInProgress = false;
            }
        }

        public bool SlotModuleChangeInProgress
        {
            get => _slotModuleChangeInProgress;
            private set => SetProperty(ref _slotModuleChangeInProgress, value);
        }
    }
}
