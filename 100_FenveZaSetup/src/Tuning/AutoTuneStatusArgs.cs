/*
 * Event arguments carrying an autotune status, which can be replaced after construction.
 */
using System;

namespace FenveZa.Setup.Tuning
{
    public class AutoTuneStatusArgs : EventArgs
    {
        public AutoTuneStatusArgs(T_AUTOTUNE_STATUS TheStatus)
        {
            Status = TheStatus; 
        }
        public T_AUTOTUNE_STATUS Status { get; set; }
    }
}
