using System.ComponentModel;

namespace FenveZa.DeviceSelectionControls.Events
{
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingArgs args);

    /// <summary>
    /// A selection about to change from Current to Proposed; setting Cancel keeps Current.
    /// </summary>
    public class SelectionChangingArgs : CancelEventArgs
    {
        public SelectionChangingArgs(object current, object proposed)
        {
            Current = current;
            Proposed = proposed;
        }

        public object Current { get; }

        public object Proposed { get; }
    }
}
