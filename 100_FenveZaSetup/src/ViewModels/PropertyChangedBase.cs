using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace FenveZa.Setup.ViewModels
{
    /// <summary>
    /// Base for view models that raise INotifyPropertyChanged through SetField.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {

        /// <summary>
        /// Event is raised when any of the properties on the
        /// object is changed
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends an update in the form of a PropertyChanged event for the property 
        /// with the name in the string provided
        /// </summary>
        /// <param name="propertyName">The name of the property where an update notification is to be sent.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // propertyName is filled with the caller's member name. In WPF a null or empty name
            // marks every property as changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field to the value provided if the field is not already set to that value
        /// This will enforce a property change event
        /// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null, Action onAfterPropertyChanged = null)
        {
            // Uses the type's default equality, so Equals overrides count. When nothing changed,
            // no event is raised and no callback runs.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            // Runs only after a real change and after the notification.
            onAfterPropertyChanged?.Invoke();
            return true;
        }
    }
}
