using System;
using System.ComponentModel;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Weak;

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    /// <summary>
    /// Used where a VisualStructure has additional icon & command, and which can be toggled (or state changed) seperate to the parent VS's state.
    /// Used for FilterGroup module-enableable indicator and test not run/fail/pass etc indicator.
    /// </summary>
    public class StatusIndicator : INotifyPropertyChanged
    {
        /// <summary>
        /// All PropertyChanged add, remove and raise calls go through this manager under the same
        /// event name "PropertyChanged".
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        /// <summary>
        /// Icon image (overlay on parent VS) to use.
        /// </summary>
        private Uri _icon;
        /// <summary>
        /// Icon on/off - if a 2-state icon, set state for icon's visiblity.
        /// </summary>
        private bool _state;
        /// <summary>
        /// Activation tooltip.
        /// </summary>
        private string _tooltip;
        /// <summary>
        /// StatusIndicator execution command (left-click icon) that can used for activation tooltips etc.
        /// </summary>
        private Command _command;

        /// <summary>
        /// Only State raises PropertyChanged. Icon, Tooltip and Command are plain setters, so set
        /// them before the indicator is bound or the view keeps the old value.
        /// </summary>
        public Uri Icon { get { return _icon; } set { _icon = value; } }
        public bool State
        {
            get { return _state; }
            set
            { if (_state != value) { _state = value; RaisePropertyChanged("State"); } }
        }
        public string Tooltip { get { return _tooltip; } set { _tooltip = value; } }
        public Command Command { get { return _command; } set { _command = value; } }

        public event PropertyChangedEventHandler PropertyChanged { add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); } remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); } }

        /// <summary>
        /// CallerMemberName supplies the name only when no argument is passed. State passes "State"
        /// explicitly.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") { WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName)); }
    }
}
