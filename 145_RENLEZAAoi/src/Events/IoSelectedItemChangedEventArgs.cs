/*
 * Event data for a changed I/O selection; SelectedItem is settable and stays null until assigned.
 */
namespace RENLEZA.Aoi.Events
{
    using System;
    using RENLEZA.Aoi.DataModel;

    public sealed class IoSelectedItemChangedEventArgs : EventArgs
    {
        public IoParameter SelectedItem { get; set; }
        public IoSelectedItemChangedEventArgs()
        {
            
        }
    }
}
