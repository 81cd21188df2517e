/*
 * Carries the I/O newly selected in an I/O parameter model; callers set it through an object
 * initializer after construction.
 */
namespace FenveZa.GuidedSetup.Shared.Events
{
    using System;
    using FenveZa.GuidedSetup.Shared.DataModel;

    public sealed class IoSelectedItemChangedEventArgs : EventArgs
    {
        public IIoParameter SelectedItem { get; set; }
        public IoSelectedItemChangedEventArgs()
        {
            
        }
    }
}
