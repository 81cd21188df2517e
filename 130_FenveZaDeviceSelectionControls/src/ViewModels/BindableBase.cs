/*
 * Keeps property values in a dictionary keyed by the calling member's name. Get returns the type's
 * default for a name that was never set. Set stores a value and raises PropertyChanged unless the
 * stored value already equals it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// Property values kept by name; Set raises PropertyChanged when the value changes.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            // Example: an unset bool property reads false. If a different type was stored under
            // that name, the cast throws.
            return _values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        protected void Set<T>(T value, [CallerMemberName] string name = null)
        {
            object current;
            // The first Set of a name always raises, even for a default value, because the key is
            // not there yet. Example: Set(false) on a new bool property still notifies once.
            if (_values.TryGetValue(name, out current) && Equals(current, value))
            {
                return;
            }
            _values[name] = value;
            RaisePropertyChanged(name);
        }

        protected void RaisePropertyChanged(string name)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
